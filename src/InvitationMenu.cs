/*
 * Finds the child button at background/button on Start and routes its clicks to
 * InvitationButton_OnClick.
 */
using UnityEngine;
using UnityEngine.UI;

public class InvitationMenu : MonoBehaviour {

	void Start () 
	{
	
		Button button = transform.FindChild ("background/button").GetComponent<Button>();
		button.onClick.AddListener (() => InvitationButton_OnClick ());
	}

	void InvitationButton_OnClick () {
	}
}
