using UnityEngine;
using GooglePlayGames.BasicApi.Multiplayer;

/// <summary>
/// Holds the choices for the current game in static fields, so they outlive scene loads.
/// </summary>
public class GameSettings : MonoBehaviour
{
    #region Attributes
    public enum GameModes
    {
        Tutorial,
        Singleplayer,
        Multiplayer,
        Zombie
    };
    public static int scenario;
    public static int map;
    public static int players;
    public static GameModes gameMode;
    /// <summary>
    /// The invitation that started a multiplayer game, if there was one.
    /// </summary>
    public static Invitation InvitationFrom;
	#endregion
	
	#region Methods
	// It Submits all Achievements and Additional information based on result of conducted game
	public static void SubmitToGooglePlay()
	{
		// You need to get @achievementIDs from google play
		// if (...) means that conditions must be satisfied for submiting archivement
		// Check google documentation to get right method to submit to google play
		switch (gameMode)
		{
			// Tutorial conducted - only place to play is tutorial ( @scenario == 0)
			case(GameModes.Tutorial):
				// The tutorial submits no score, only this one achievement.
				SocialBoards.instance.SubmitArchievemet("ACHIEVEMENT_ID_01"); // submit archievement
				break;
			// Singleplayer conducted - only places to play [@scenario == 0 || @scenario == 1 || @scenario == 2]
			case(GameModes.Singleplayer):
				// Each finished game counts one step toward every achievement in this group.
				SocialBoards.instance.SubmitIncrementalArchievemet("ACHIEVEMENT_ID_02", 1); // increment archievement by 1 step
				SocialBoards.instance.SubmitIncrementalArchievemet("ACHIEVEMENT_ID_03", 1); // increment archievement by 1 step
				SocialBoards.instance.SubmitIncrementalArchievemet("ACHIEVEMENT_ID_04", 1); // increment archievement by 1 step
				SocialBoards.instance.SubmitIncrementalArchievemet("ACHIEVEMENT_ID_05", 1); // increment archievement by 1 step
				SocialBoards.instance.SubmitIncrementalArchievemet("ACHIEVEMENT_ID_06", 1); // increment archievement by 1 step
				SocialBoards.instance.SubmitIncrementalArchievemet("ACHIEVEMENT_ID_07", 1); // increment archievement by 1 step
				SocialBoards.instance.SubmitIncrementalArchievemet("ACHIEVEMENT_ID_08", 1); // increment archievement by 1 step
				SocialBoards.instance.SubmitIncrementalArchievemet("ACHIEVEMENT_ID_09", 1); // increment archievement by 1 step

                // The score is read from stored statistics, so this must run before
                // GameResults.Reset.
                SocialBoards.instance.SubmitSingleplayerScore(GameResults.gameScore);

				break;
			// Multiplayer conducted - only places to play [@scenario == 3 || @scenario == 4]
			case(GameModes.Multiplayer):
				SocialBoards.instance.SubmitIncrementalArchievemet("ACHIEVEMENT_ID_10", 1); // increment archievement by 1 step
				SocialBoards.instance.SubmitIncrementalArchievemet("ACHIEVEMENT_ID_11", 1); // increment archievement by 1 step
				SocialBoards.instance.SubmitIncrementalArchievemet("ACHIEVEMENT_ID_12", 1); // increment archievement by 1 step
				SocialBoards.instance.SubmitIncrementalArchievemet("ACHIEVEMENT_ID_13", 1); // increment archievement by 1 step
				SocialBoards.instance.SubmitIncrementalArchievemet("ACHIEVEMENT_ID_14", 1); // increment archievement by 1 step
				SocialBoards.instance.SubmitIncrementalArchievemet("ACHIEVEMENT_ID_15", 1); // increment archievement by 1 step
				SocialBoards.instance.SubmitIncrementalArchievemet("ACHIEVEMENT_ID_16", 1); // increment archievement by 1 step
				SocialBoards.instance.SubmitIncrementalArchievemet("ACHIEVEMENT_ID_17", 1); // increment archievement by 1 step

                // The steps for winning are added only when the stored win flag is set.
                if (GameResults.win)
                {
                    SocialBoards.instance.SubmitIncrementalArchievemet("ACHIEVEMENT_ID_18", 1); // increment archievement by 1 step
                    SocialBoards.instance.SubmitIncrementalArchievemet("ACHIEVEMENT_ID_19", 1); // increment archievement by 1 step
                    SocialBoards.instance.SubmitIncrementalArchievemet("ACHIEVEMENT_ID_20", 1); // increment archievement by 1 step
                    SocialBoards.instance.SubmitIncrementalArchievemet("ACHIEVEMENT_ID_21", 1); // increment archievement by 1 step
                    SocialBoards.instance.SubmitIncrementalArchievemet("ACHIEVEMENT_ID_22", 1); // increment archievement by 1 step
                    SocialBoards.instance.SubmitIncrementalArchievemet("ACHIEVEMENT_ID_23", 1); // increment archievement by 1 step
                    SocialBoards.instance.SubmitIncrementalArchievemet("ACHIEVEMENT_ID_24", 1); // increment archievement by 1 step
                    SocialBoards.instance.SubmitIncrementalArchievemet("ACHIEVEMENT_ID_25", 1); // increment archievement by 1 step
                }

                SocialBoards.instance.SubmitMultiplayerScore(GameResults.gameScore);

				break;
			// Zombie Mode conducted(PLACEHOLDER!) - only places to play [@scenario == 5]
			case(GameModes.Zombie):
				// A single game mode is handled per call. Any mode without a case here falls
				// through to the placed-bombs check only.
				SocialBoards.instance.SubmitIncrementalArchievemet("ACHIEVEMENT_ID_26", 1); // increment archievement by 1 step
				SocialBoards.instance.SubmitIncrementalArchievemet("ACHIEVEMENT_ID_27", 1); // increment archievement by 1 step
				SocialBoards.instance.SubmitIncrementalArchievemet("ACHIEVEMENT_ID_28", 1); // increment archievement by 1 step
				SocialBoards.instance.SubmitIncrementalArchievemet("ACHIEVEMENT_ID_29", 1); // increment archievement by 1 step
				SocialBoards.instance.SubmitIncrementalArchievemet("ACHIEVEMENT_ID_30", 1); // increment archievement by 1 step
				SocialBoards.instance.SubmitIncrementalArchievemet("ACHIEVEMENT_ID_31", 1); // increment archievement by 1 step
				SocialBoards.instance.SubmitIncrementalArchievemet("ACHIEVEMENT_ID_32", 1); // increment archievement by 1 step
				SocialBoards.instance.SubmitIncrementalArchievemet("ACHIEVEMENT_ID_33", 1); // increment archievement by 1 step

                SocialBoards.instance.SubmitZombieModeScore(GameResults.gameScore);

				break;
		}
		// Placed bombs archievements
		if (GameResults.placedBombs > 0)
		{
			// Every achievement here is incremented by the full number of bombs placed. At 0 the
			// block is skipped, so no empty increment is sent.
			SocialBoards.instance.SubmitIncrementalArchievemet("ACHIEVEMENT_ID_34", GameResults.placedBombs); // increment archievement by number of placed bombs
			SocialBoards.instance.SubmitIncrementalArchievemet("ACHIEVEMENT_ID_35", GameResults.placedBombs); // increment archievement by number of placed bombs
			SocialBoards.instance.SubmitIncrementalArchievemet("ACHIEVEMENT_ID_36", GameResults.placedBombs); // increment archievement by number of placed bombs
			SocialBoards.instance.SubmitIncrementalArchievemet("ACHIEVEMENT_ID_37", GameResults.placedBombs); // increment archievement by number of placed bombs
			SocialBoards.instance.SubmitIncrementalArchievemet("ACHIEVEMENT_ID_38", GameResults.placedBombs); // increment archievement by number of placed bombs
		}
	}
	#endregion
}
