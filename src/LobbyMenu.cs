/*
 * Runs the multiplayer lobby. It has a start panel with quick game and play with friends, a row of
 * player slots and a status line. Static GPMultiplayerListener events tell it when the listener
 * instance is replaced, so it can move its room handlers from the old instance to the new one.
 * Room events then update the slots and status text. While no search or game is under way,
 * incoming invitations open an accept or decline dialog. A quick match that finds nothing in 60 s
 * offers to wait, invite friends or go back. Once StartGame sets gameStarted, Update and the peer
 * handlers stop changing the UI.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.Multiplayer;
using System.Collections.Generic;

public class LobbyMenu : Menu {
	private GameObject startPanel;
    private Button quickGameButton;
    private Button playWithFriendsButton;
	private Button backButton;

    public Transform[] playerItems;
    private Text stateText;
	
	private GPMultiplayerGameManager gameManager;
	
	/// <summary>
	/// True while a room request is pending. It suppresses the invitation dialog.
	/// </summary>
	private bool searchForRoom;
	/// <summary>
	/// Set by a successful room connection. UpdatePlayerGUI does nothing until it is true.
	/// </summary>
	private bool connected;
	private bool gameStarted;
    /// <summary>
    /// Stays true while an invitation dialog is open, so Update does not open another one every
    /// frame.
    /// </summary>
    private bool showInvitationDialog;
	/// <summary>
	/// Kept so OnRoomConnected and OnLeftRoom can stop the pending quick match timeout.
	/// </summary>
	private Coroutine searchTimeOut;

    protected override void Start() {
        base.Start();
		gameManager = GetComponent<GPMultiplayerGameManager>();

		startPanel = transform.FindChild("start_panel/start_panel").gameObject;

		quickGameButton = transform.FindChild("start_panel/start_panel/quick_game").GetComponent<Button>();
        playWithFriendsButton = transform.FindChild("start_panel/start_panel/play_with_friends").GetComponent<Button>();
		backButton = transform.FindChild("back").GetComponent<Button>();

		stateText = transform.FindChild("state_text").GetComponent<Text>();
		
		quickGameButton.onClick.AddListener(QuickGameButton_OnClick);
        playWithFriendsButton.onClick.AddListener(PlayWithFriendsButton_OnClick);
		backButton.onClick.AddListener(BackButton_OnClick);
		
		// Every slot starts grey. Slot 0 is the local player and is turned white just below.
		foreach (Transform playerItem in playerItems) {
			playerItem.GetComponent<Image>().color = new Color(.4f, .4f, .4f, 1f);
		}

		GPMultiplayerListener.InstanceChanching += GPMultiplayerListener_InstanceChanching;
		GPMultiplayerListener.InstanceChanged += GPMultiplayerListener_InstanceChanged;
		// Called directly so the handlers also attach to a listener instance that already exists
		// before any change event fires.
		GPMultiplayerListener_InstanceChanged();
		
		playerItems[0].GetComponent<Image>().color = Color.white;
		if (PlayGamesPlatform.Instance.localUser.userName != string.Empty) {
			string storedName = PlayerPrefs.GetString("Name", string.Empty);
			// A non-empty stored "Name" preference takes priority over the Play Games user name.
			playerItems[0].FindChild("description").GetComponent<Text>().text = storedName == string.Empty ? PlayGamesPlatform.Instance.localUser.userName : storedName;
		}
		
		//Connect to Invitation
		if (GameSettings.InvitationFrom != null) {
			// When Start finds GameSettings.InvitationFrom already set, it skips the start panel
			// and accepts that invitation at once.
			startPanel.SetActive(false);
			GPMultiplayerListener.AcceptInvitation(GameSettings.InvitationFrom);
		}
	}
	
	void Update() {
		if (gameStarted)
			return;
		
		UpdatePlayerGUI();
		
		//Invitation handling
		if (GameSettings.InvitationFrom == null && PlayGameManager.hasInvitationRequest && !showInvitationDialog && !gameStarted && !searchForRoom) {
			showInvitationDialog = true;
			string inviterName = PlayGameManager.InvitationRequest.Inviter != null && PlayGameManager.InvitationRequest.Inviter.DisplayName != null ? PlayGameManager.InvitationRequest.Inviter.DisplayName : "Someone";
			Dialog2Buttons.ShowDialog(new DialogRequest() {
				Titel = "Invitation",
				Message = () => { return inviterName + " is challenging you!"; },
				ConfirmText = "Accept",
				DeclineText = "Decline",
				OnConfirm = () => { 
					showInvitationDialog = false;
					startPanel.SetActive(false);
					// Setting InvitationFrom makes the first test above false, so no further
					// invitation dialogs open in this scene.
					GameSettings.InvitationFrom = PlayGameManager.InvitationRequest;
					GPMultiplayerListener.AcceptInvitation(GameSettings.InvitationFrom);
					PlayGameManager.ResetInvitationRequest();
				},
				OnDeclime = () => { 
					showInvitationDialog = false;
					GPMultiplayerListener.DeclineInvitation(PlayGameManager.InvitationRequest);
					PlayGameManager.ResetInvitationRequest();
				}
			});
		}
	}
	
	void OnApplicationPause(bool pauseStatus) {
		
	}

	void OnDestroy() {
		// Detaches the room handlers from the current listener instance. Without this the instance
		// would keep delegates to this destroyed component.
		GPMultiplayerListener_InstanceChanching(); //remove Events
		GPMultiplayerListener.InstanceChanching -= GPMultiplayerListener_InstanceChanching;
		GPMultiplayerListener.InstanceChanged -= GPMultiplayerListener_InstanceChanged;
	}

	/// <summary>
	/// Runs before the instance is replaced and detaches the handlers from the old one.
	/// InstanceChanged then attaches them to the new one.
	/// </summary>
	private void GPMultiplayerListener_InstanceChanching() {
		if (GPMultiplayerListener.Instance == null)
			return;
		
		GPMultiplayerListener.Instance.OnPeersDisconnected -= OnPeersDisconnected; 
		GPMultiplayerListener.Instance.OnPeersConnected -= OnPeersConnected;
		GPMultiplayerListener.Instance.OnLeftRoom -= OnLeftRoom;
		GPMultiplayerListener.Instance.OnRoomConnected -= OnRoomConnected;
	}
    private void GPMultiplayerListener_InstanceChanged() {
		if (GPMultiplayerListener.Instance == null)
			return;
		
		GPMultiplayerListener.Instance.OnPeersDisconnected += OnPeersDisconnected; 
		GPMultiplayerListener.Instance.OnPeersConnected += OnPeersConnected;
		GPMultiplayerListener.Instance.OnLeftRoom += OnLeftRoom;
		GPMultiplayerListener.Instance.OnRoomConnected += OnRoomConnected;
	}

	private void OnPeersDisconnected(string[] participantIds) {
		if (gameStarted)
			return;
		
		UpdatePlayerGUI();
	}
	private void OnPeersConnected(string[] participantIds) {
		if (gameStarted)
			return;
		
		// Once every participant is connected, the status switches to the starting text.
		if (GPMultiplayerListener.isRoomConnected()) 
			StartGameState();

		UpdatePlayerGUI();
	}

	private void OnLeftRoom() {
		if (gameStarted)
			return;
		
		if (searchTimeOut != null)
			StopCoroutine(searchTimeOut);
		
		searchForRoom = false;
		connected = false;
		stateText.text = "Disconnected...";
		foreach (Transform playerItem in playerItems) {
			playerItem.GetComponent<Image>().color = new Color(.4f, .4f, .4f, 1f);
		}
		
		// The start panel comes back only when the player presses Ok.
		Message.ShowMessage(new MessageRequest() { 
			Titel = "Diconnected", 
			Message = () => { return "You have lost the connection"; }, 
			ConfirmText = "Ok",
			OnConfirm = () => { 
				startPanel.SetActive(true);
			}
		});
	}

	/// <summary>
	/// On success the status shows "Found Game!", then after 1 s "Waiting for players!". If the
	/// room is already fully connected, it shows the starting text after 2 s, overwriting the
	/// waiting text. On failure the start panel returns so the player can try again.
	/// </summary>
	private void OnRoomConnected(bool success) {
		if (searchTimeOut != null)
			StopCoroutine(searchTimeOut); //stop search
		
		if (success) {
			stateText.text = "Found Game!";
			Invoke("WaitforPlayerState", 1f);
			connected = true;
			UpdatePlayerGUI();
			
			if (GPMultiplayerListener.isRoomConnected())
				Invoke("StartGameState", 2f);
		} else {
			stateText.text = "Connection Failed";
			startPanel.SetActive(true);
			searchForRoom = false;
		}
	}
	
	private void WaitforPlayerState() {
		stateText.text = "Waiting for players!"; 
	}
	
	private void StartGameState() {
		stateText.text = "Game Starting, Synch Players!"; 
	}

	/// <summary>
	/// Slot 0 is never touched here. Slots 1 and up are reset to grey "Player i". Each connected
	/// participant other than the local player then fills the next slot in white, using the name
	/// from gameManager.names if present. For example, with the local player and two others
	/// connected, slots 1 and 2 turn white and any later slots stay grey.
	/// </summary>
	private void UpdatePlayerGUI() {
		if (!connected)
			return;
		
		string participantId = PlayGamesPlatform.Instance.RealTime.GetSelf().ParticipantId;
		for (int i = 1; i < playerItems.Length; i ++) {
			playerItems[i].FindChild("description").GetComponent<Text>().text = "Player " + i;
			playerItems[i].GetComponent<Image>().color = new Color(.4f, .4f, .4f, 1f); 
		}
		
		int index = 1;
		foreach (Participant participant in PlayGamesPlatform.Instance.RealTime.GetConnectedParticipants()) {
			if (participant.ParticipantId == participantId)
				continue;
			
			playerItems[index].GetComponent<Image>().color = Color.white; 
			string playerName = "Player " + index;
			if (gameManager.names.ContainsKey(participant.ParticipantId)) {
				playerName = gameManager.names[participant.ParticipantId];
			}
			
			playerItems[index].FindChild("description").GetComponent<Text>().text = playerName;
			index ++;
		}
	}
    /// <summary>
    /// Unlike a quick game, this starts no search timeout.
    /// </summary>
    private void PlayWithFriendsButton_OnClick()
    {
		stateText.text = "Connecting...";
		gameManager.CreateWithInvitationScreen();
		startPanel.SetActive(false);
		searchForRoom = true;
	}
    private void QuickGameButton_OnClick()
    {
		stateText.text = "Search for Game...";
		gameManager.CreateQuickGame();
		startPanel.SetActive(false);
		searchForRoom = true;

		searchTimeOut = StartCoroutine(QuickMatchSearchTimeOut());
	}
	
	/// <summary>
	/// Waits 60 s. If still not connected, it shows a three-button dialog. Wait restarts this same
	/// timeout. Invite Friends leaves the room and opens the invitation screen. Menu calls
	/// BackButton_OnClick twice. The first call finds the start panel hidden and re-shows it; the
	/// second then finds it active and fades to the main menu.
	/// </summary>
	IEnumerator QuickMatchSearchTimeOut() {
		yield return new WaitForSeconds(60f);
		if (connected)
			yield break;
		
		Dialog3Buttons.ShowDialog(new DialogRequest() {
			Titel = "Quick Match",
			Message = () => {
				// Hides the dialog if a connection arrives before this callback runs.
				if (connected)
					Dialog3Buttons.HideCurrentDialog();
				
				return "No game found!";
			},
			ConfirmText = "Wait",
			DeclineText = "Invite Friends",
			CancleText = "Menu",
			OnConfirm = () => {
				searchTimeOut = StartCoroutine(QuickMatchSearchTimeOut());
			},
			OnDeclime = () => {
				GPMultiplayerListener.LeaveRoom();
				PlayWithFriendsButton_OnClick();
			},
			OnCancle = () => {
				BackButton_OnClick();
				BackButton_OnClick();
			}
		});
	}

    /// <summary>
    /// Always leaves the room first. If the start panel is visible, the game is marked aborted and
    /// the scene fades to the main menu. Otherwise it only returns to the start panel.
    /// </summary>
    private void BackButton_OnClick()
    {
		GPMultiplayerListener.LeaveRoom();
		
		if (startPanel.activeInHierarchy) {
            GameResults.AboardGame = true;
			fader.EndScene(Scenes.MainMenu);
        } else {
			stateText.text = string.Empty;
            startPanel.SetActive(true);
			searchForRoom = false;
        }
    }

	public void StartGame() {
		Hide();
		gameStarted = true;
    }
}
