/*
 * Shows the platform leaderboard and achievements screens through Unity's Social API, with a
 * button that returns to the main menu. Both screens require an authenticated local user.
 * Otherwise the handler shows a sign-in dialog whose confirm calls PlayGameManager.SignIn and
 * returns without opening anything.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SocialPlatforms;

public class GoogleMenu : Menu {

	public Menu mainMenu;
	private Button subButton1;
	private Button subButton2;
	private Button subButton3;

	private PlayGameManager playGameManager;

	protected override void Start () {
		
		base.Start ();

		playGameManager = GameObject.FindGameObjectWithTag ("Social").GetComponent<PlayGameManager> ();

		// The paths are relative to this menu's transform, so renaming these children breaks the
		// lookups in Start.
		subButton1 = transform.FindChild("mask/buttons/sub_1/button").GetComponent<Button>();
		subButton2 = transform.FindChild("mask/buttons/sub_2/button").GetComponent<Button>();
		subButton3 = transform.FindChild("mask/buttons/sub_3/button").GetComponent<Button>();

		subButton1.onClick.AddListener(SubButton1_OnClick);
		subButton2.onClick.AddListener(SubButton2_OnClick);
		subButton3.onClick.AddListener(SubButton3_OnClick);

	}

	private void SubButton1_OnClick(){

		if ( !Social.localUser.authenticated ) {

			Dialog2Buttons.ShowDialog (new DialogRequest {
				OnConfirm = () => {
					playGameManager.SignIn();
				},
				Titel = "Play Game Service",
				Message = () => "You need to be logged in to play the multiplayer!",
				ConfirmText = "LogIn",
				DeclineText = "Cancel"
			});

			// Returning here keeps the leaderboard from opening while the user is signed out.
			return;

		}
		Social.ShowLeaderboardUI();

	}

	private void SubButton2_OnClick(){
		
		if ( !Social.localUser.authenticated ) {
			
			Dialog2Buttons.ShowDialog (new DialogRequest {
				OnConfirm = () => {
					playGameManager.SignIn();
				},
				Titel = "Play Game Service",
				Message = () => "You need to be logged in to show the Archivements!",
				ConfirmText = "LogIn",
				DeclineText = "Cancel"
			});
			
			// The achievements screen opens only after a later click, once sign-in has succeeded.
			return;
			
		}

		Social.ShowAchievementsUI ();
		
	}

	private void SubButton3_OnClick(){

		Hide ();
		mainMenu.Show (1.0f);

	}
	
}
