/*
 * Turns animator parameter and state names into the integer hashes Animator works with, once in
 * Awake, so other scripts can pass ints instead of strings. PlayerMovement, for example, finds
 * this component in its own Awake but reads speedFloat only in FixedUpdate, after every Awake has
 * run.
 */
using UnityEngine;

/// <summary>
/// Animator parameter and state ids, kept on the GameController for every script to share.
/// </summary>
public class HashIDs : MonoBehaviour
{
	public int speedFloat;
	public int angularSpeedFloat;
	public int deadBool;
	public int dyingState;
	public int bodyFall;
	public int locomotionState;
	public int footSteps;
	public int show;
	public int win;
	public int countDown;
	public int energy;
	public int pressed;
	public int normal;
	public int placeBomb;
	public int moveRight;
	public int moveLeft;
	public int moveUp;
	public int moveDown;

	void Awake()
	{
		speedFloat = Animator.StringToHash("Speed");
		angularSpeedFloat = Animator.StringToHash("AngularSpeed");
		deadBool = Animator.StringToHash("Dead");
		// State ids hash the full path including the layer name, so they match a state's full-path
		// hash, not its short name.
		dyingState = Animator.StringToHash("Base Layer.Dying");
		bodyFall = Animator.StringToHash("BodyFall");
		locomotionState = Animator.StringToHash("Base Layer.Locomotion");
		footSteps = Animator.StringToHash("FootSteps");
		show = Animator.StringToHash("Show");
		win = Animator.StringToHash("Win");
		countDown = Animator.StringToHash("CountDown");
		energy = Animator.StringToHash("Energy");
		pressed = Animator.StringToHash("Pressed");
		normal = Animator.StringToHash("Normal");
		placeBomb = Animator.StringToHash("PlaceBomb");
		moveRight = Animator.StringToHash("MoveRight");
		moveLeft = Animator.StringToHash("MoveLeft");
		moveUp = Animator.StringToHash("MoveUp");
		moveDown = Animator.StringToHash("MoveDown");
	}
}
