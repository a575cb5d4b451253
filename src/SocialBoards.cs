using UnityEngine;
using GooglePlayGames;

/// <summary>
/// Sends achievements and scores to Google Play. What is not taken (not signed in, or refused) is
/// kept in PlayerPrefs and sent again after the next sign-in.
/// </summary>
public class SocialBoards : MonoBehaviour {

	public static SocialBoards instance;

	// You need to get the leaderboard ids from google play
	private const string singleplayerLeaderboard = "LEADERBOARD_SINGLEPLAYER";
	private const string multiplayerLeaderboard = "LEADERBOARD_MULTIPLAYER";
	private const string zombieModeLeaderboard = "LEADERBOARD_ZOMBIEMODE";

	// Entries are "id" (unlock) or "id:steps" for achievements and "board:score" for scores,
	// separated by ';'.
	private const string failedArchievementsPref = "failed_archievements";
	private const string failedScoresPref = "failed_scores";

	void Awake () {
		DontDestroyOnLoad (this);
		instance = this;
	}

	public void SubmitArchievemet (string id) {
		Social.ReportProgress (id, 100.0, (bool success) => {
			if (!success) Keep (failedArchievementsPref, id);
		});
	}

	public void SubmitIncrementalArchievemet (string id, int steps) {
		PlayGamesPlatform.Instance.IncrementAchievement (id, steps, (bool success) => {
			if (!success) Keep (failedArchievementsPref, id + ":" + steps);
		});
	}

	public void SubmitSingleplayerScore (int score) {
		SubmitScore (singleplayerLeaderboard, score);
	}

	public void SubmitMultiplayerScore (int score) {
		SubmitScore (multiplayerLeaderboard, score);
	}

	public void SubmitZombieModeScore (int score) {
		SubmitScore (zombieModeLeaderboard, score);
	}

	private void SubmitScore (string board, long score) {
		Social.ReportScore (score, board, (bool success) => {
			if (!success) Keep (failedScoresPref, board + ":" + score);
		});
	}

	// The kept list is cleared first; whatever fails again is kept again.
	public void SubmitFailedArchievements () {
		foreach (string entry in TakeFailed (failedArchievementsPref)) {
			string[] parts = entry.Split (':');
			if (parts.Length == 1)
				SubmitArchievemet (parts[0]);
			else
				SubmitIncrementalArchievemet (parts[0], int.Parse (parts[1]));
		}
	}

	public void SubmitFailedScores () {
		foreach (string entry in TakeFailed (failedScoresPref)) {
			string[] parts = entry.Split (':');
			SubmitScore (parts[0], long.Parse (parts[1]));
		}
	}

	private static void Keep (string pref, string entry) {
		string failed = PlayerPrefs.GetString (pref, string.Empty);
		PlayerPrefs.SetString (pref, failed == string.Empty ? entry : failed + ";" + entry);
	}

	private static string[] TakeFailed (string pref) {
		string failed = PlayerPrefs.GetString (pref, string.Empty);
		PlayerPrefs.SetString (pref, string.Empty);
		return failed == string.Empty ? new string[0] : failed.Split (';');
	}
}
