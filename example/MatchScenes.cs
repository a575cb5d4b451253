using UnityEngine;
using UnityEngine.UI;

public static partial class SceneBuilders
{
	/// <summary>
	/// What every match has: the camera above the 17 x 11 field, the GameController (HashIDs,
	/// GameControllerScript, Energy, power-up pools), the touch controls and the in-game menu.
	/// </summary>
	static GameObject Match()
	{
		Fader();
		Build.Camera("main_camera", "MainCamera", new Vector3(0f, 10f, 0f), true, 6f).gameObject.Add<CameraQuake>();
		GameObject controller = Build.Go("game_controller", Tags.gameController);
		controller.Add<HashIDs>();
		controller.Animator();
		controller.Child("lightrays").Add<Image>();
		Energy energy = controller.Add<Energy>();
		energy.sku = EnergySku;
		energy.noEnergyOfferSku = NoEnergyOfferSku;
		GameControllerScript game = controller.Add<GameControllerScript>();
		game.countDownClip = Build.Clip("count_down");
		game.gameStartClip = Build.Clip("game_start");
		Prefabs.PowerUpPooler(controller);
		TouchControls();
		IngameMenu();
		return controller;
	}

	/// <summary>
	/// The joystick (axes "Horizontal"/"Vertical") and the "PlaceBomb" button, seen by their own
	/// camera (1280 x 720 screen, 72 px a unit): the joystick covers pixels x 64-352, y 36-324,
	/// the bomb button x 964-1180, y 72-288.
	/// </summary>
	static void TouchControls()
	{
		Camera camera = Build.Camera("touch_camera", null, new Vector3(100f, 0f, -10f), false, 5f);
		GameObject controls = camera.gameObject;
		GameObject stick = controls.Child("joystick", new Vector3(-6f, -2.5f, 10f));
		stick.Box2D(4f, 4f);
		TouchJoystick joystick = stick.Add<TouchJoystick>();
		joystick.xAxisName = "Horizontal";
		joystick.yAxisName = "Vertical";
		joystick.deadZone = 0.2f;
		joystick.maxDist = 1f;
		joystick.touchCamera = camera;
		joystick.backgroundGUI = stick.Child("background").transform;
		joystick.joystickGUI = stick.Child("stick").transform;
		GameObject bomb = controls.Child("bomb_button", new Vector3(6f, -2.5f, 10f));
		bomb.Box2D(3f, 3f);
		TouchButton button = bomb.Add<TouchButton>();
		button.buttonName = "PlaceBomb";
		button.touchCamera = camera;
		button.buttonGUI = bomb.Child("button").transform;
	}

	/// <summary>The pause menu (Escape): the switches and quit wired as in the scene.</summary>
	static void IngameMenu()
	{
		GameObject go = Build.Go("ingame_menu");
		go.Animator();
		IngameMenu menu = go.Add<IngameMenu>();
		menu.buttonSound = Build.Clip("button");
		menu.switchMenuSound = Build.Clip("switch_menu");
		menu.audioOn = Build.Sprite("audio_on");
		menu.audioOff = Build.Sprite("audio_off");
		menu.musicOn = Build.Sprite("music_on");
		menu.musicOff = Build.Sprite("music_off");
		menu.vibOn = Build.Sprite("vibration_on");
		menu.vibOff = Build.Sprite("vibration_off");
		go.Button("menu/buttons/sub_0/button", "Sound", menu.TriggerSound);
		go.Button("menu/buttons/sub_1/button", "Music", menu.TriggerMusic);
		go.Button("menu/buttons/sub_2/button", "Vibration", menu.TriggerVibration);
		go.Button("menu/quit", "Quit", menu.QuitGame);
	}

	static void Setup(GameSetupSingleplayer setup, GameObject bomb)
	{
		setup.playerObject = Prefabs.Player("dude", Tags.player, true, bomb);
		setup.botObject = Prefabs.Bot(bomb);
		setup.staticBoxPrefab = Prefabs.Box(false);
		setup.dynamicBoxPrefab = Prefabs.Box(true);
	}

	/// <summary>Single player: a random map, the player and GameSettings.players - 1 bots.</summary>
	static void SingleplayerScene()
	{
		GameObject controller = Match();
		Setup(controller.Add<GameSetupSingleplayer>(), Prefabs.Bomb());
		controller.Add<NavigationGrid>();
		Build.Go("debug_points").Add<DebugPoints>();
	}

	/// <summary>Zombie mode: a random map, the player, zombies after the countdown, and the HUD.</summary>
	static void ZombieScene()
	{
		GameObject controller = Match();
		GameSetupZombiMode setup = controller.Add<GameSetupZombiMode>();
		Setup(setup, Prefabs.Bomb());
		setup.zombieObject = Prefabs.Zombie();
		controller.Add<NavigationGrid>();
		GameObject hud = Build.Go("hud");
		hud.Child("live").Add<Image>();
		hud.Label("points");
		hud.Add<ZombiHud>();
	}

	/// <summary>
	/// Multiplayer: the lobby (tag NetworkManager) over the match; the own dude (tag Player) and
	/// 7 network dudes (tag NetworkPlayer) wait for the map that GameSetupMultiplayer builds.
	/// </summary>
	static void MultiplayerScene()
	{
		GameObject controller = Match();
		GameSetupMultiplayer setup = controller.Add<GameSetupMultiplayer>();
		setup.staticBoxPrefab = Prefabs.Box(false);
		PoolerScript boxes = controller.Add<PoolerScript>();
		boxes.pooledObject = Prefabs.Box(true);
		boxes.pooledAmount = 100;

		GameObject lobby = Build.Go("lobby", "NetworkManager");
		lobby.Animator().SetBool("Show", true);
		lobby.Button("start_panel/start_panel/quick_game", "Quick Game");
		lobby.Button("start_panel/start_panel/play_with_friends", "Play with Friends");
		lobby.Button("back", "Back");
		lobby.Label("state_text");
		LobbyMenu menu = lobby.Add<LobbyMenu>();
		menu.buttonSound = Build.Clip("button");
		menu.switchMenuSound = Build.Clip("switch_menu");
		menu.playerItems = new Transform[8];
		for (int i = 0; i < 8; i++)
		{
			GameObject item = lobby.Child("players/player_" + i);
			item.Add<Image>();
			item.Label("description", "Player " + i);
			menu.playerItems[i] = item.transform;
		}
		lobby.Add<GPMultiplayerGameManager>();

		GameObject bomb = Prefabs.Bomb();
		for (int i = 0; i < 8; i++)
		{
			GameObject dude = Prefabs.Player(i == 0 ? "dude" : "network_dude_" + i, i == 0 ? Tags.player : "NetworkPlayer", false, bomb);
			dude.Add<DudeNetworkProxy>().enabled = false;
			if (i == 0) continue;
			dude.Label("canvas/background/text");
			dude.Label("canvas/background/text_shadow");
		}
	}

	/// <summary>
	/// The tutorial on a small walled field: the guide (21 bubbles, one a NextGuid call) walks the
	/// player over 7 marked points: four to walk, one to lay a bomb beside a box, one out of the
	/// blast, and the box's cell, where the box leaves a power-up.
	/// </summary>
	static void TutorialScene()
	{
		GameObject controller = Match();
		GameObject wall = Prefabs.Box(false);
		for (int x = -4; x <= 4; x++)
			for (int z = -3; z <= 3; z++)
				if (x == -4 || x == 4 || z == -3 || z == 3)
					Object.Instantiate(wall, new Vector3(x, 0f, z), Quaternion.identity);
		GameObject box = (GameObject)Object.Instantiate(Prefabs.Box(true), new Vector3(2f, 0f, -2f), Quaternion.identity);
		box.GetComponent<BoxScript>().powerUpType = PowerUps.range;
		Prefabs.Player("dude", Tags.player, false, Prefabs.Bomb());

		GameObject guide = Build.Go("tutorial");
		guide.Animator();
		string[] bubbles = {
			"Hi, I am your guide! Tap to go on.",
			"Move with the joystick on the left.", "Drag your finger where you want to go.", "Walk to the marked points!",
			"Well done! Now the bombs.", "A bomb blasts boxes and dudes.", "The blast reaches as far as your range.",
			"Walls stop it.", "Walk to the mark and lay a bomb with the bomb button.",
			"Now get out of the blast!",
			"Boom! The box left a power-up.", "Power-ups give more bombs, range, speed or a shorter fuse.",
			"They lie where boxes were.", "Go and get it!",
			"Great, you know it all!", "In single player you fight bots.", "In multiplayer you fight friends.",
			"In zombie mode you fight zombies.", "Every game costs one energy.", "", "Have fun!" };
		for (int i = 0; i < bubbles.Length; i++)
			guide.Label("bubbles/bubble_" + i + "/text", bubbles[i]).transform.parent.gameObject.SetActive(false);
		TutorialManager tutorial = guide.Add<TutorialManager>();
		Vector3[] points = { new Vector3(2, 0, 0), new Vector3(2, 0, 2), new Vector3(-2, 0, 2), new Vector3(-2, 0, 0),
			new Vector3(1, 0, -2), new Vector3(-1, 0, 0), new Vector3(2, 0, -2) };
		tutorial.markedPoints = new MarkedPoint[points.Length];
		for (int i = 0; i < points.Length; i++)
		{
			GameObject point = Build.Go("marked_point_" + i, null, points[i]);
			point.Sphere(0.1f);
			tutorial.markedPoints[i] = point.Add<MarkedPoint>();
			point.SetActive(false);
		}
	}
}
