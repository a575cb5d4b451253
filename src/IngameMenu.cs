/*
 * Runs the in-game pause menu. Escape toggles it through the animator's show flag. Show pauses
 * every IPauseable MonoBehaviour it finds and records it. Hide schedules Resume 0.1 s later, which
 * resumes the recorded objects and clears the list. The sound, music and vibration buttons flip
 * the static Options flags and swap their sprites. Quit asks for confirmation and then fades to
 * the game results scene.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class IngameMenu : MonoBehaviour {
	private SceneFadeInOut sceneFader;
	private Animator anim;
	private HashIDs hash;

	public AudioClip buttonSound;
	public AudioClip switchMenuSound;
	public Sprite audioOn;
	public Sprite audioOff;
	public Sprite musicOn;
	public Sprite musicOff;
	public Sprite vibOn;
	public Sprite vibOff;
	private Image soundButton;
	private Image musicButton;
	private Image vibrationButton;

	/// <summary>
	/// Holds each object paused by Show until Resume resumes them and empties the list. The 20 is
	/// only a starting capacity; the list grows past it.
	/// </summary>
	List<IPauseable> pausedObjects = new List<IPauseable>(20);

	void Start() {
		sceneFader = GameObject.FindGameObjectWithTag("Fader").GetComponent<SceneFadeInOut>();
		anim = GetComponent<Animator>();
		hash = GameObject.FindGameObjectWithTag("GameController").GetComponent<HashIDs>();

		// Plays the show and hide animations at 1.5 times normal speed.
		anim.speed = 1.5f;
	
		soundButton = transform.FindChild("menu/buttons/sub_0/button").GetComponent<Image>();
		musicButton = transform.FindChild("menu/buttons/sub_1/button").GetComponent<Image>();
		vibrationButton = transform.FindChild("menu/buttons/sub_2/button").GetComponent<Image>();
		
		// The sprites are set from the current Options values, so the buttons match settings
		// changed in other scenes.
		soundButton.sprite = Options.sound ? audioOn : audioOff;
		musicButton.sprite = Options.music ? musicOn : musicOff;
		vibrationButton.sprite = Options.vibration ? vibOn : vibOff;
	}

	void Update () {
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            // The animator's show bool is the only record of whether the menu is open, so the same
            // key opens and closes it.
            if (!anim.GetBool(hash.show))
                Show();
            else
                Hide();
        }
	}

	public void Show() {
		anim.SetBool(hash.show, true);
		// A Resume still pending from a Hide just before would undo this pause.
		CancelInvoke("Resume");
		
		//stop all MonoBehaviours
		foreach (MonoBehaviour mono in FindObjectsOfType(typeof(MonoBehaviour)))
		{
			// Only components implementing IPauseable are paused. FindObjectsOfType does not
			// return inactive objects, so those are neither paused nor later resumed.
			if (mono is IPauseable)
			{
				(mono as IPauseable).Pause();
				pausedObjects.Add(mono as IPauseable);
			}
		}
		StartCoroutine(SwitchMenuSound());
	}
	
	public void Hide() {
		anim.SetBool(hash.show, false);
		StartCoroutine(SwitchMenuSound());

		// Invoke finds Resume by name, so renaming the method breaks this call silently. Show's
		// CancelInvoke uses the same name.
		Invoke("Resume", 0.1f);
	}

	void Resume() {
		foreach (IPauseable pauseObject in pausedObjects)
		{
			pauseObject.Resume();
		}
		pausedObjects.Clear();
	}

	public void QuitGame() {
        // Confirming fades to the GameResults scene rather than closing the application; declining
        // only closes the dialog.
        Dialog2Buttons.ShowDialog(new DialogRequest()
        {
            OnConfirm = () => { sceneFader.EndScene(Scenes.GameResults); },
            Titel = "Quit Game",
            Message = () => { return "Do you realy want to quit?"; },
            ConfirmText = "Yes",
            DeclineText = "No",
        });
	}

	public void TriggerSound() {
		Options.sound = !Options.sound;
		soundButton.sprite = Options.sound ? audioOn : audioOff;
	}
	
	public void TriggerMusic() {
		Options.music = !Options.music;
		musicButton.sprite = Options.music ? musicOn : musicOff;
	}
	
	public void TriggerVibration() {
		Options.vibration = !Options.vibration;
		vibrationButton.sprite = Options.vibration ? vibOn : vibOff;
	}

	public void ClickSound() {
		AudioSource.PlayClipAtPoint(buttonSound, Vector3.zero, .1f);
	}

	/// <summary>
	/// Plays the switch clip four times, 0.125 s apart, at 0, 0.125, 0.25 and 0.375 s. The
	/// coroutine ends at 0.5 s.
	/// </summary>
	IEnumerator SwitchMenuSound() {
		for (int i = 0; i < 4; i ++) {
			AudioSource.PlayClipAtPoint(switchMenuSound, Vector3.zero, .2f);
			yield return new WaitForSeconds(.125f);
		}
	}
}
