using System;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>
/// Starts the game as the start does (scene builders, scene 0) with its own PlayerPrefs, cloud
/// file and relay port, and plays it as a player would through the start's Commands.
/// </summary>
static class Play
{
	static readonly string dir = Path.Combine(Path.GetTempPath(), "game-tests-" + Environment.ProcessId);
	static int runs;

	// The studio's server is pointed at a closed port of this machine: no test asks the outside world.
	static Play() { Environment.SetEnvironmentVariable("STUDIO_HOST", "127.0.0.1:9"); }

	/// <summary>A fresh install (or, with keepPrefs, a restart of the last one) up to the main menu.</summary>
	public static void Boot(bool keepPrefs = false, string player = "Tester")
	{
		Directory.CreateDirectory(dir);
		if (!keepPrefs) runs++;
		// The last run quits (and saves) into its own files; the second reset takes up the new settings.
		Host.Reset();
		Environment.SetEnvironmentVariable("UNITY_PREFS_FILE", Path.Combine(dir, "prefs" + runs + ".txt"));
		Environment.SetEnvironmentVariable("GPG_STATE_FILE", Path.Combine(dir, "cloud" + runs + ".bin"));
		Environment.SetEnvironmentVariable("GPG_PLAYER_NAME", player);
		Environment.SetEnvironmentVariable("GPG_RELAY_PORT", (47900 + Environment.ProcessId % 1000).ToString());
		Environment.SetEnvironmentVariable("UNITY_RANDOM_SEED", "7");
		Host.Reset();
		SceneBuilders.RegisterAll();
		Host.Start(0);
		// The dialogs' queues are statics of the game: a run that ended with a dialog open leaves them behind.
		Dialog2Buttons.dialogRequests.Clear();
		Dialog3Buttons.dialogRequests.Clear();
		Message.messageRequests.Clear();
		Dialog2Buttons.HideCurrentDialog();
		Dialog3Buttons.HideCurrentDialog();
		Message.instance.Hide();
		// CustomInput counts frames, which start again at 0: a release of an earlier run is overwritten here.
		CustomInput.SetButton("PlaceBomb", true);
		CustomInput.SetButton("PlaceBomb", false);
		Assert.True(Host.RunUntil(() => Application.loadedLevel == 1, 8f), "intro did not reach the main menu");
		Wait(1f);
	}

	/// <summary>Loads a scene the way a fade does, at the end of the next frame.</summary>
	public static void Load(int scene)
	{
		Application.LoadLevel(scene);
		Host.Step();
	}

	public static void Wait(float seconds) { Host.Run(seconds); }

	public static bool Until(Func<bool> condition, float seconds) { return Host.RunUntil(condition, seconds); }

	public static void Click(string path)
	{
		Assert.True(Commands.Click(path), "cannot click " + path);
		Host.Step();
	}

	public static GameObject Find(string path) { return Commands.Find(path); }

	public static T Get<T>(string path) where T : Component
	{
		GameObject go = Find(path);
		Assert.True(go != null, "no object at " + path);
		return go.GetComponent<T>();
	}

	/// <summary>No script threw and nothing was logged as an error.</summary>
	public static void Clean()
	{
		Assert.True(Host.exceptions.Count == 0, string.Join("\n", Host.exceptions));
		Assert.True(Host.errors.Count == 0, string.Join("\n", Host.errors));
	}
}
