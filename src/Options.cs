using UnityEngine;

/// <summary>
/// Sound, music and vibration switches, stored in PlayerPrefs; all are on until switched off.
/// </summary>
public static class Options
{
	private static string soundPref = "sound";
	private static string musicPref = "music";
	private static string vibrationPref = "vibration";

	public static bool sound
	{
		get { return PlayerPrefs.GetInt(soundPref, 1) == 1; }
		set { PlayerPrefs.SetInt(soundPref, value ? 1 : 0); }
	}

	public static bool music
	{
		get { return PlayerPrefs.GetInt(musicPref, 1) == 1; }
		set { PlayerPrefs.SetInt(musicPref, value ? 1 : 0); }
	}

	public static bool vibration
	{
		get { return PlayerPrefs.GetInt(vibrationPref, 1) == 1; }
		set { PlayerPrefs.SetInt(vibrationPref, value ? 1 : 0); }
	}
}
