/*
 * Keeps game statistics in PlayerPrefs, one integer per key, so every property read or write goes
 * straight to storage and an unset key reads as 0. The score is worked out from these counts each
 * time it is read, and Reset sets them all back together with the in-memory abort flag.
 */
using UnityEngine;

public static class GameResults
{
    /// <summary>
    /// Plain static field, not stored in PlayerPrefs, so it starts as false again whenever the app
    /// restarts.
    /// </summary>
    public static bool AboardGame = false;

    #region prefs
    /// <summary>
    /// Each key must be distinct, since two properties sharing a key would overwrite each other's
    /// value.
    /// </summary>
    private static string destroyedBoxesPref = "1";
    private static string destroyedBombsPref = "2";
    private static string destroyedItemsPref = "3";
    private static string placedBombsPref = "4";
    private static string killsPref = "5";
    private static string ownKillPref = "6";
    private static string HitPref = "7";
    private static string ownHitPref = "8";
    public static string winPref = "9";
    #endregion //literals predefines, underlayed by PlayerPrefs

    #region attributes
    public static int destroyedBoxes
    {
        get { return PlayerPrefs.GetInt(destroyedBoxesPref, 0); }
        set { PlayerPrefs.SetInt(destroyedBoxesPref, value); }
    }

    public static int destroyedBombs
    {
        get { return PlayerPrefs.GetInt(destroyedBombsPref, 0); }
        set { PlayerPrefs.SetInt(destroyedBombsPref, value); }
    }

    public static int collectedItems
    {
        get { return PlayerPrefs.GetInt(destroyedItemsPref, 0); }
        set { PlayerPrefs.SetInt(destroyedItemsPref, value); }
    }

    public static int placedBombs
    {
        get { return PlayerPrefs.GetInt(placedBombsPref, 0); }
        set { PlayerPrefs.SetInt(placedBombsPref, value); }
    }

    public static int kills
    {
        get { return PlayerPrefs.GetInt(killsPref, 0); }
        set { PlayerPrefs.SetInt(killsPref, value); }
    }

    public static int ownKill
    {
        get { return PlayerPrefs.GetInt(ownKillPref, 0); }
        set { PlayerPrefs.SetInt(ownKillPref, value); }
    }

    public static int hits
    {
        get { return PlayerPrefs.GetInt(HitPref, 0); }
        set { PlayerPrefs.SetInt(HitPref, value); }
    }

    public static int ownHit
    {
        get { return PlayerPrefs.GetInt(ownHitPref, 0); }
        set { PlayerPrefs.SetInt(ownHitPref, value); }
    }

    public static bool win
    {
        // Stored as 1 or 0, so any other stored number reads as false.
        get { return PlayerPrefs.GetInt(winPref, 0) == 1; }
        set { PlayerPrefs.SetInt(winPref, value ? 1 : 0); }
    }

	public static int gameScore
	{
		get 
		{	
			// placedBombs, ownKill and ownHit add nothing here; for example 2 boxes, 1 kill and 3
			// hits give 10 + 100 + 150 = 260.
			return 	destroyedBoxes * 5 + 
					destroyedBombs * 10 + 
					collectedItems * 5 + 
					kills * 100 + 
					hits * 50;
		}
	}
    #endregion
	
	#region methods
    /// <summary>
    /// Each line writes through a property setter, so every stored key is overwritten with zero or
    /// false.
    /// </summary>
    public static void Reset()
    {
        destroyedBoxes = 0;
        destroyedBombs = 0;
        collectedItems = 0;
        placedBombs = 0;
        kills = 0;
        ownKill = 0;
        hits = 0;
        ownHit = 0;
        win = false;
        AboardGame = false;
    }
	#endregion
}
