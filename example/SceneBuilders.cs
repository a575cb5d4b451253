using UnityEngine;
using UnityEngine.UI;
using Batch;

/// <summary>
/// The scenes of the build, one builder each, as the editor would have saved them: 0 intro,
/// 1 main menu, 2 tutorial, 3 single player, 4 multiplayer, 5 zombie mode, 6 results.
/// </summary>
public static partial class SceneBuilders
{
	public static void RegisterAll()
	{
		Host.RegisterScene(0, IntroScene);
		Host.RegisterScene(1, MainMenuScene);
		Host.RegisterScene(2, TutorialScene);
		Host.RegisterScene(3, SingleplayerScene);
		Host.RegisterScene(4, MultiplayerScene);
		Host.RegisterScene(5, ZombieScene);
		Host.RegisterScene(6, ResultsScene);
		Prefabs.MobileDebug();
	}

	/// <summary>Every scene fades in from black with its Fader.</summary>
	static void Fader()
	{
		GameObject fader = Build.Go("Fader", Tags.fader);
		fader.Add<Image>().color = Color.black;
		fader.Add<SceneFadeInOut>();
	}

	/// <summary>The intro, and the objects kept for the whole run (made once, here).</summary>
	static void IntroScene()
	{
		Fader();
		Build.Go("Intro").Add<Intro>();

		GameObject social = Build.Go("Social", "Social");
		social.Add<PlayGameManager>();
		social.Add<SocialBoards>();
		Build.Go("Shop").Add<Shop>();
		Build.Go("Advertising").Add<Advertising>().gameID = "UNITY_ADS_GAME_ID";

		GameObject batch = Build.Go("BatchManager");
		batch.Add<BatchPlugin>();
		BatchManager batchManager = batch.Add<BatchManager>();
		batchManager.AndroidAPIKey = batchManager.IOSAPIKey = "BATCH_API_KEY";
		batchManager.pushId = "GCM_SENDER_ID";
		Object.DontDestroyOnLoad(batch);

		Dialog("Dialog2Buttons", "dialog_2_buttons", "yes", "no").Add<Dialog2Buttons>().buttonClickSound = Build.Clip("button");
		Dialog("Dialog3Buttons", "dialog_3_buttons", "confirm", "decline", "cancle").Add<Dialog3Buttons>().buttonClickSound = Build.Clip("button");
		Dialog("Message", "message", "ok").Add<Message>().buttonClickSound = Build.Clip("button");
	}

	/// <summary>A pop-up: its panel (shown while open) with lightrays, title, text and buttons.</summary>
	static GameObject Dialog(string name, string panel, params string[] buttons)
	{
		GameObject dialog = Build.Go(name);
		dialog.Child(panel + "/lightrays").Add<Image>();
		dialog.Label(panel + "/body/titel");
		dialog.Label(panel + "/body/text");
		foreach (string button in buttons) dialog.Button(panel + "/body/" + button, "");
		dialog.Child(panel).SetActive(false);
		return dialog;
	}

	static void ResultsScene()
	{
		Fader();
		GameObject results = Build.Go("results");
		results.Label("points");
		results.Label("gamescore");
		results.Add<ResultMenu>().pointSound = Build.Clip("point");
	}
}
