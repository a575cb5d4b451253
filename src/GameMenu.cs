/*
 * Drives the game-mode menu and multiplayer invitations. Start reorders the button sprites and
 * click handlers so that the mode saved in the LastGameMode pref (0 tutorial, 1 single, 2 multi, 3
 * zombie) sits on the main button and the others shift down. Every mode handler saves its number
 * back to that pref. Entering a multiplayer game requires a signed-in user and a successful
 * EnergyMenu.ConsumeEnergy, then fades to scene 4 with the invitation copied into
 * GameSettings.InvitationFrom and reset in PlayGameManager. Invitations come from two places: an
 * auto-accepted one, handled in Start, and incoming requests, which Update polls and shows once,
 * guarded by showInvitationDialog.
 */
using UnityEngine;
using UnityEngine.UI;

//Switch Buttons
public class GameMenu : Menu {

	public Menu mainMenu;
    public Menu singelplayerMenu;
	private EnergyMenu energy;
	private PlayGameManager playGameManager;

	private Button mainButton;
	
	private Button subButton0;
	private Button subButton1;
	private Button subButton2;
	private Button subButton3;

	private Button invitationButton;
	private Animator invitationAnimator;
	
	private bool showInvitationDialog;

  private Image howToPlayModeImage;
  private Image singleplayerModeImage;
  private Image multiplayerModeImage;
  private Image zombiModeModeImage;

	protected override void Start () {

    // Cleared before setup, so only an invitation accepted in this menu is passed on to the next
    // scene.
    GameSettings.InvitationFrom = null;
		base.Start ();

		playGameManager = GameObject.FindGameObjectWithTag ("Social").GetComponent<PlayGameManager> ();
		energy = GameObject.FindGameObjectWithTag ("GameController").GetComponent<EnergyMenu> ();

		mainButton = transform.FindChild("main/button").GetComponent<Button>();

		subButton0 = transform.FindChild("mask/buttons/sub_0/button").GetComponent<Button>();
		subButton1 = transform.FindChild("mask/buttons/sub_1/button").GetComponent<Button>();
		subButton2 = transform.FindChild("mask/buttons/sub_2/button").GetComponent<Button>();

    subButton3 = transform.FindChild("mask/buttons/sub_3/button").GetComponent<Button>();
    subButton3.onClick.AddListener(SubButton3_OnClick);
  
		invitationButton = transform.FindChild("invitations/button").GetComponent<Button>();
		invitationAnimator = transform.FindChild("invitations").GetComponent<Animator>();
		invitationButton.onClick.AddListener(InvitationButton_OnClick);

		howToPlayModeImage = transform.FindChild("main/button").GetComponent<Image>();
		singleplayerModeImage = transform.FindChild("mask/buttons/sub_0/button").GetComponent<Image>();
		multiplayerModeImage = transform.FindChild("mask/buttons/sub_1/button").GetComponent<Image>();
    zombiModeModeImage = transform.FindChild("mask/buttons/sub_2/button").GetComponent<Image>();

		// Sprites and listeners must be moved together. For case 2, the saved main sprite
		// (tutorial) ends on sub_0, singleplayer moves to sub_1, and multiplayer goes to main,
		// which matches the listeners below.
		switch (PlayerPrefs.GetInt ("LastGameMode", 0)) {

			case 1:

				Sprite sprite = howToPlayModeImage.sprite;
				howToPlayModeImage.sprite = singleplayerModeImage.sprite;
				singleplayerModeImage.sprite = sprite;

				mainButton.onClick.AddListener (Singleplayer_OnClick);
				
				subButton0.onClick.AddListener(Tutorial_OnClick);
				subButton1.onClick.AddListener(Multiplayer_OnClick);
        subButton2.onClick.AddListener(ZombieMode_OnClick);

				break;

			case 2:
				
				sprite = howToPlayModeImage.sprite;
				howToPlayModeImage.sprite = multiplayerModeImage.sprite;
				multiplayerModeImage.sprite = singleplayerModeImage.sprite;
				singleplayerModeImage.sprite = sprite;

				mainButton.onClick.AddListener (Multiplayer_OnClick);
				
				subButton0.onClick.AddListener(Tutorial_OnClick);
				subButton1.onClick.AddListener(Singleplayer_OnClick);
        subButton2.onClick.AddListener(ZombieMode_OnClick);
        
				break;
      case 3:
        
				// Rotates the sprites one slot: zombie goes to main, multiplayer to sub_2,
				// singleplayer to sub_1, and tutorial to sub_0.
				sprite = howToPlayModeImage.sprite;
				howToPlayModeImage.sprite = zombiModeModeImage.sprite;
				zombiModeModeImage.sprite = multiplayerModeImage.sprite;
				multiplayerModeImage.sprite = singleplayerModeImage.sprite;
				singleplayerModeImage.sprite = sprite;
      
        mainButton.onClick.AddListener (ZombieMode_OnClick);
        
        subButton0.onClick.AddListener(Tutorial_OnClick);
        subButton1.onClick.AddListener(Singleplayer_OnClick);
        subButton2.onClick.AddListener(Multiplayer_OnClick);
        
        break;
			default:
				
				mainButton.onClick.AddListener(Tutorial_OnClick);
				subButton0.onClick.AddListener(Singleplayer_OnClick);
				subButton1.onClick.AddListener(Multiplayer_OnClick);
        subButton2.onClick.AddListener(ZombieMode_OnClick);

				break;

		}

		// If spending energy fails, ConsumeEnergy has already shown the energy dialog, and the
		// invitations button is revealed so the player can return through
		// InvitationButton_OnClick.
		if (PlayGameManager.hasAutoAcceptedInvitation) {

			if(energy.ConsumeEnergy(this)){
				
				Hide();
				// This is the same scene index that Multiplayer_OnClick loads.
				fader.EndScene (4);
				
				GameSettings.InvitationFrom = PlayGameManager.AutoAcceptedInvitation;
				PlayGameManager.ResetAutoAcceptedInvitation();
				
			} else {

				invitationAnimator.SetBool(hash.show, true);

			}

		}
		
	}

	private void Update() {

		// The flag stops the dialog from reopening every frame while a request is pending. It
		// stays set after Accept, so only Decline or the invitations button clears it.
		if(PlayGameManager.hasInvitationRequest && !showInvitationDialog){

			showInvitationDialog = true;
			
			// Falls back to a generic name when the inviter or its display name is null.
			string inviterName = PlayGameManager.InvitationRequest.Inviter != null && PlayGameManager.InvitationRequest.Inviter.DisplayName != null ? PlayGameManager.InvitationRequest.Inviter.DisplayName : "Someone";

			Dialog2Buttons.ShowDialog (new DialogRequest {
				
				Titel = "Invitation",
				Message = () => inviterName + " is challenging you!",
				ConfirmText = "Accept",
				DeclineText = "Decline",
				OnConfirm = () => {

					GameSettings.gameMode = GameSettings.GameModes.Multiplayer;
					PlayerPrefs.SetInt("LastGameMode", 2);

					if(!Social.localUser.authenticated ){
						Dialog2Buttons.ShowDialog (new DialogRequest {
							OnConfirm = () => {
								playGameManager.SignIn();
							},
							Titel = "Play Game Service",
							Message = () => "You need to be logged in to play the multiplayer!",
							ConfirmText = "LogIn",
							DeclineText = "Cancel"
						});

						// The sign-in prompt does not keep the invitation open, so the button is
						// shown again and the player can retry after logging in.
						invitationAnimator.SetBool(hash.show, true);
					}else{

						if(energy.ConsumeEnergy(this)){
							
							Hide();
							fader.EndScene (4);
							
							// The request is copied before the reset, because the reset clears
							// PlayGameManager's copy.
							GameSettings.InvitationFrom = PlayGameManager.InvitationRequest;
							PlayGameManager.ResetInvitationRequest();
							
						} else {
							
							invitationAnimator.SetBool(hash.show, true);
							
						}

					}

				},
				OnDeclime = () => {
					showInvitationDialog = false;
					// The platform is told about the decline before the stored request is cleared,
					// since it needs the request object.
					GPMultiplayerListener.DeclineInvitation(PlayGameManager.InvitationRequest);
					PlayGameManager.ResetInvitationRequest();
				}
				
			});
			
		}
		
	}

	/// <summary>
	/// Reopens a pending invitation: an auto-accepted one gets its own dialog, otherwise keeping
	/// the request and clearing the flag lets the next Update show it.
	/// </summary>
	private void InvitationButton_OnClick() {

		// The button is hidden while the dialog is up; every failing path below shows it again.
		invitationAnimator.SetBool(hash.show, false);

		if (PlayGameManager.hasAutoAcceptedInvitation) {

				string inviterName = PlayGameManager.AutoAcceptedInvitation.Inviter != null && PlayGameManager.AutoAcceptedInvitation.Inviter.DisplayName != null ? PlayGameManager.AutoAcceptedInvitation.Inviter.DisplayName : "Someone";

				Dialog2Buttons.ShowDialog (new DialogRequest {
					
					Titel = "Invitation",
					Message = () => inviterName + " is waiting on you!\n",
					ConfirmText = "Play",
					DeclineText = "No Thanks",
					OnConfirm = () => {
						
						GameSettings.gameMode = GameSettings.GameModes.Multiplayer;
						PlayerPrefs.SetInt("LastGameMode", 2);

						if(!Social.localUser.authenticated ){
							Dialog2Buttons.ShowDialog (new DialogRequest {
								OnConfirm = () => {
									playGameManager.SignIn();
								},
								Titel = "Play Game Service",
								Message = () => "You need to be logged in to play the multiplayer!",
								ConfirmText = "LogIn",
								DeclineText = "Cancel"
							});

							invitationAnimator.SetBool(hash.show, true);
						}else{

							if(energy.ConsumeEnergy(this)){
								
								Hide();
								fader.EndScene (4);
								
								GameSettings.InvitationFrom = PlayGameManager.AutoAcceptedInvitation;
								PlayGameManager.ResetAutoAcceptedInvitation();
								
							} else {
								
								invitationAnimator.SetBool(hash.show, true);
								
							}

						}


					},
					OnDeclime = () => {
						// Clearing the flag also lets Update show any pending normal request.
						showInvitationDialog = false;
						GPMultiplayerListener.DeclineInvitation(PlayGameManager.AutoAcceptedInvitation);
						PlayGameManager.ResetAutoAcceptedInvitation();
					}
					
				});

		} else {

			// Clears the flag so the next Update opens the invitation dialog again.
			showInvitationDialog = false;					

		}

	}

	private void Tutorial_OnClick(){
		
		GameSettings.gameMode = GameSettings.GameModes.Tutorial;
		PlayerPrefs.SetInt ("LastGameMode", 0);
		
		Hide ();
		fader.EndScene (Scenes.Tutorial);
		
	}
	
	private void Singleplayer_OnClick(){
		
		GameSettings.gameMode = GameSettings.GameModes.Singleplayer;
		PlayerPrefs.SetInt ("LastGameMode", 1);
		
		Hide ();
    // No energy is spent here; the singleplayer menu takes over.
    singelplayerMenu.Show (1.0f);
		
	}

  private void Multiplayer_OnClick() {

		GameSettings.gameMode = GameSettings.GameModes.Multiplayer;
		PlayerPrefs.SetInt ("LastGameMode", 2);

		// A signed-out user only gets the sign-in prompt, and no energy is spent.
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
			
		} else {

			if(energy.ConsumeEnergy(this)){

				Hide();
				fader.EndScene (4);

			}

		}

	}

  private void ZombieMode_OnClick() {

    GameSettings.gameMode = GameSettings.GameModes.Zombie;
    PlayerPrefs.SetInt("LastGameMode", 3);

    if (energy.ConsumeEnergy(this)) {

      Hide();
      // Zombie mode loads scene 5 and skips the sign-in check.
      fader.EndScene(5);
    }
  }
	
	/// <summary>
	/// Goes back to the main menu.
	/// </summary>
	private void SubButton3_OnClick(){
		
		Hide ();
		mainMenu.Show (1.0f);
		
	}

}
