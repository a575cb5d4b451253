/*
 * On each physics step, reads the two axes from CustomInput. When either axis is non-zero, it
 * turns the rigidbody toward that direction and damps the animator's speed toward movespeed. With
 * no input, or while paused, it sets the speed straight to zero.
 */
using UnityEngine;

/// <summary>
/// The player's counterpart of NaviAgent's movement: the two CustomInput axes steer instead of a
/// path, and root motion carries the body forward at movespeed.
/// </summary>
public class PlayerMovement : MonoBehaviour, IPauseable
{
	public string horizontalAxis = "Horizontal";
	public string verticalAxis = "Vertical";
	public float turnSmoothing = 15f;
	public float movespeed = 3.5f;
	public float speedDampTime = 0.1f;

	private Animator anim;
	private HashIDs hash;
	private bool pause = false;

	void Awake()
	{
		anim = GetComponent<Animator>();
		hash = GameObject.FindGameObjectWithTag(Tags.gameController).GetComponent<HashIDs>();
	}

	void FixedUpdate()
	{
		if (pause)
		{
			MovementManagement(0f, 0f);
			return;
		}

		MovementManagement(CustomInput.GetAxis(horizontalAxis), CustomInput.GetAxis(verticalAxis));
	}

	void MovementManagement(float horizontal, float vertical)
	{
		if (horizontal != 0f || vertical != 0f)
		{
			Rotating(horizontal, vertical);
			anim.SetFloat(hash.speedFloat, movespeed, speedDampTime, Time.deltaTime);
		}
		else
			anim.SetFloat(hash.speedFloat, 0f);
	}

	void Rotating(float horizontal, float vertical)
	{
		// This is only reached with a non-zero vector, because MovementManagement checks both axes
		// first, so LookRotation always gets a direction.
		Vector3 targetDirection = new Vector3(horizontal, 0f, vertical);
		Quaternion targetRotation = Quaternion.LookRotation(targetDirection, Vector3.up);
		// The factor turnSmoothing * deltaTime, e.g. 15 * 0.02 = 0.3, closes about 30% of the
		// remaining angle each step, so turns ease in rather than snap.
		Quaternion newRotation = Quaternion.Lerp(rigidbody.rotation, targetRotation, turnSmoothing * Time.deltaTime);
		rigidbody.MoveRotation(newRotation);
	}

	void OnDisable()
	{
		// Zeroes the speed so the animator does not keep its last value while this script is off.
		anim.SetFloat(hash.speedFloat, 0f);
	}

	public void Pause()
	{
		pause = true;
	}

	public void Resume()
	{
		pause = false;
	}
}
