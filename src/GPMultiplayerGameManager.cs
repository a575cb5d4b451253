using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using GooglePlayGames;
using GooglePlayGames.BasicApi.Multiplayer;

/// <summary>
/// Sits beside the LobbyMenu: opens the room, swaps names, keeps one clock for the room by pinging,
/// and starts the match. The host (first participant id in sorted order) rolls the map and sends it.
/// </summary>
public class GPMultiplayerGameManager : MonoBehaviour
{
	/// <summary>
	/// Participant id -> the name that player sent.
	/// </summary>
	public Dictionary<string, string> names = new Dictionary<string, string>();
	/// <summary>
	/// Participant id -> round trip of the last ping in seconds.
	/// </summary>
	public Dictionary<string, float> pings = new Dictionary<string, float>();

	/// <summary>
	/// The host's Time.time, estimated from the ping answers of the host.
	/// </summary>
	public double referenceTime { get { return Time.time + timeOffset; } }

	private double timeOffset;
	private GPGameSetup gameSetup;
	private bool gameStarted;
	/// <summary>
	/// Seconds the lobby shows every player's name before the match starts.
	/// </summary>
	public float startDelay = 2f;
	private float namesInSince = -1f;

	private LobbyMenu lobbyMenu;
	private GameSetupMultiplayer gameSetupMultiplayer;
	private GameControllerScript gameController;

	// Hooked in Awake, so a room joined from LobbyMenu.Start is heard from the first frame.
	void Awake()
	{
		lobbyMenu = GetComponent<LobbyMenu>();
		GameObject controller = GameObject.FindGameObjectWithTag("GameController");
		gameSetupMultiplayer = controller.GetComponent<GameSetupMultiplayer>();
		gameController = controller.GetComponent<GameControllerScript>();

		GPMultiplayerListener.InstanceChanching += GPMultiplayerListener_InstanceChanching;
		GPMultiplayerListener.InstanceChanged += GPMultiplayerListener_InstanceChanged;
		GPMultiplayerListener_InstanceChanged();
	}

	void OnDestroy()
	{
		GPMultiplayerListener_InstanceChanching();
		GPMultiplayerListener.InstanceChanching -= GPMultiplayerListener_InstanceChanching;
		GPMultiplayerListener.InstanceChanged -= GPMultiplayerListener_InstanceChanged;
		// Leaving the scene leaves the match; the other copies lose this dude.
		GPMultiplayerListener.LeaveRoom();
	}

	public void CreateQuickGame()
	{
		GPMultiplayerListener.CreateQuickGame(1, 7);
	}

	public void CreateWithInvitationScreen()
	{
		GPMultiplayerListener.CreateWithInvitationScreen(1, 7);
	}

	private void GPMultiplayerListener_InstanceChanching()
	{
		if (GPMultiplayerListener.Instance == null)
			return;

		GPMultiplayerListener.Instance.OnRoomConnected -= OnRoomConnected;
		GPMultiplayerListener.Instance.OnLeftRoom -= OnLeftRoom;
		GPMultiplayerListener.Instance.OnRealTimeMessageReceived -= OnRealTimeMessageReceived;
	}

	private void GPMultiplayerListener_InstanceChanged()
	{
		if (GPMultiplayerListener.Instance == null)
			return;

		GPMultiplayerListener.Instance.OnRoomConnected += OnRoomConnected;
		GPMultiplayerListener.Instance.OnLeftRoom += OnLeftRoom;
		GPMultiplayerListener.Instance.OnRealTimeMessageReceived += OnRealTimeMessageReceived;
	}

	private void OnRoomConnected(bool success)
	{
		if (!success)
			return;

		names.Clear();
		pings.Clear();
		gameSetup = null;
		timeOffset = 0;
		namesInSince = -1f;

		// A name saved under "Name" in PlayerPrefs wins over the Play Games user name.
		string name = PlayerPrefs.GetString("Name", string.Empty);
		if (name == string.Empty)
			name = PlayGamesPlatform.Instance.localUser.userName;
		names[MyId()] = name;
		GPMultiplayerListener.SendMessageToAll(true, new GPName() { name = name });

		StartCoroutine(Ping());
	}

	private void OnLeftRoom()
	{
		StopAllCoroutines();
	}

	IEnumerator Ping()
	{
		while (true)
		{
			GPMultiplayerListener.SendMessageToAll(false, new GPPing() { sent = Time.time });
			yield return new WaitForSeconds(1f);
		}
	}

	private void OnRealTimeMessageReceived(bool isReliable, string senderId, BaseTransport data)
	{
		if (data is GPName)
		{
			names[senderId] = (data as GPName).name;
		}
		else if (data is GPPing)
		{
			GPPing ping = data as GPPing;
			if (ping.to == null)
			{
				GPMultiplayerListener.SendMessageToAll(false, new GPPing() { sent = ping.sent, time = referenceTime, to = senderId });
			}
			else if (ping.to == MyId())
			{
				float roundTrip = (float)(Time.time - ping.sent);
				pings[senderId] = roundTrip;
				// The host answered with its clock; half the round trip has passed since.
				if (senderId == HostId())
					timeOffset = ping.time + roundTrip / 2 - Time.time;
			}
		}
		else if (data is GPGameSetup)
		{
			gameSetup = data as GPGameSetup;
		}
	}

	// Checked every frame: names, the setup and players leaving (the host may leave) all count.
	void Update()
	{
		TryStartGame();
	}

	/// <summary>
	/// Starts once every participant's name has been in the lobby for startDelay, with at least one
	/// opponent in the room: the host rolls the map and sends it, the others wait for it.
	/// </summary>
	private void TryStartGame()
	{
		if (gameStarted || !GPMultiplayerListener.isRoomConnected())
			return;

		List<Participant> participants = PlayGamesPlatform.Instance.RealTime.GetConnectedParticipants();
		if (participants.Count < 2 || !participants.TrueForAll(participant => names.ContainsKey(participant.ParticipantId)))
		{
			namesInSince = -1f;
			return;
		}
		if (namesInSince < 0f)
			namesInSince = Time.time;
		if (Time.time - namesInSince < startDelay)
			return;

		if (HostId() == MyId())
		{
			GPMultiplayerListener.SendMessageToAll(true, gameSetupMultiplayer.InitMap(MyId(), participants));
		}
		else if (gameSetup != null)
		{
			gameSetupMultiplayer.InitMap(MyId(), participants, gameSetup);
		}
		else
		{
			return;
		}

		gameStarted = true;
		GameSettings.players = participants.Count;
		lobbyMenu.StartGame();
		gameController.StartGame();
	}

	private string MyId()
	{
		return PlayGamesPlatform.Instance.RealTime.GetSelf().ParticipantId;
	}

	private string HostId()
	{
		return PlayGamesPlatform.Instance.RealTime.GetConnectedParticipants()[0].ParticipantId;
	}
}
