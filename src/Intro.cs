/*
 * Keeps the screen from sleeping and counts introTime down each frame. At zero it fades to the
 * main menu and disables itself, so the fade is requested only once.
 */
using UnityEngine;

public class Intro : MonoBehaviour {

	public float introTime = 3f;

	// Use this for initialization
	void Start () {
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
	}
	
	void Update () {
		introTime -= Time.deltaTime;
		
		if (introTime <= 0) {
			SceneFadeInOut sceneFader = GameObject.FindGameObjectWithTag("Fader").GetComponent<SceneFadeInOut>();
			sceneFader.EndScene(Scenes.MainMenu);
			enabled = false;
		}
	}
}
