/*
 * Base class for the menu screens. Start caches the HashIDs, the fader and the animator, and sets
 * the animator speed. Show and Hide drive the animator's show flag. Subclasses that override Start
 * must call base.Start before using these fields.
 */
using UnityEngine;

public class Menu : MonoBehaviour {

	public AudioClip buttonSound;
	public AudioClip switchMenuSound;

	protected SceneFadeInOut fader;
	protected Animator animator;
	protected HashIDs hash;

	public float animSpeed = 3;

	protected virtual void Start() {
		hash = GameObject.FindGameObjectWithTag("GameController").GetComponent<HashIDs>();
		fader = GameObject.FindGameObjectWithTag("Fader").GetComponent<SceneFadeInOut>();
		animator = GetComponent<Animator>();
		
		animator.speed = animSpeed;
	}

	public virtual void Show(float delay = 1) {
		// The delay is scaled by animSpeed. With the defaults, 1 / 3 gives about 0.333 s before
		// ShowMenu runs. ShowMenu is invoked by name.
		Invoke("ShowMenu", delay / animSpeed);
	}

	public virtual void Hide() {
		animator.SetBool(hash.show, false);
        SwitchMenuSound();
	}

	protected void ShowMenu() {
		animator.SetBool(hash.show, true);
	}

    protected void SwitchMenuSound()
    {
        AudioSource.PlayClipAtPoint(switchMenuSound, Vector3.zero, 0.1f);
    }

	public void SetPlayers(int players) {
		GameSettings.players = players;
	}

	public void ClickSound() {
		AudioSource.PlayClipAtPoint(buttonSound, Vector3.zero, .1f);
	}
}
