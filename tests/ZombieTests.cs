using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using GooglePlayGames;
using Soomla.Store;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ZombieTests
{
	/// <summary>Starts zombie mode from the game menu (fresh install: sub_2); the seed draws the map.</summary>
	static void StartZombieMode(int mapSeed)
	{
		UnityEngine.Random.seed = mapSeed;
		Play.Click("main_menu/main/button");
		Play.Wait(1f);
		Play.Click("game_menu/mask/buttons/sub_2/button");
		Assert.True(Play.Until(() => Application.loadedLevel == 5, 5f), "zombie mode did not load");
	}

	static GameObject[] Zombies() { return GameObject.FindGameObjectsWithTag("Zombie"); }

	[Fact]
	public void ZombiesBiteThePlayerHisBombKillsThemAndHisDeathEndsInTheResults()
	{
		Play.Boot();
		int energy = StoreInventory.GetItemBalance("one_energy_pack");
		// Seed 17 draws an open map: the player in a corner, the zombies' spawn points reachable.
		StartZombieMode(17);
		Assert.Equal(energy - 1, StoreInventory.GetItemBalance("one_energy_pack"));
		Host.Step();
		Image live = Play.Get<Image>("hud/live");
		Text points = Play.Get<Text>("hud/points");
		Assert.Equal(1f, live.fillAmount);
		Assert.Empty(Zombies());

		// After the countdown the zombies come out of spawn points, walk to the player and bite.
		Assert.True(Play.Until(() => live.fillAmount < 1f, 30f), "no zombie reached the player");
		// One bite a damage delay: the first takes 0.05.
		Assert.Equal(0.95f, live.fillAmount, 3);
		Assert.Equal("0", points.text);

		// The player lays a bomb with the touch button where he stands, among the zombies.
		int powerUps = GameObject.FindGameObjectsWithTag("PowerUp").Length;
		Input.TouchDown(new Vector2(1072f, 180f));
		Host.Step();
		Input.TouchUp();
		Assert.True(Play.Until(() => live.fillAmount == 0f, 4f), "the blast did not kill the player");
		Host.Step();
		List<GameObject> dead = Zombies().Where(z => z.GetComponent<ZombiHealth>().health == 0).ToList();
		Assert.NotEmpty(dead);
		Assert.Equal((100 * dead.Count).ToString(), points.text);
		Assert.All(dead, z => Assert.False(z.GetComponent<ZombiAgent>().enabled));

		// The end dialog; the dead zombies lie down, go and leave power-ups.
		Assert.True(Play.Until(() => Play.Find("Dialog2Buttons/dialog_2_buttons") != null, 4f), "no end dialog");
		Assert.Equal("End Game", Play.Get<Text>("Dialog2Buttons/dialog_2_buttons/body/titel").text);
		Assert.Equal("Retry", Play.Get<Text>("Dialog2Buttons/dialog_2_buttons/body/yes/text").text);
		Assert.Equal("Quit", Play.Get<Text>("Dialog2Buttons/dialog_2_buttons/body/no/text").text);
		Assert.True(Play.Until(() => dead.All(z => !z.activeSelf), 3f), "dead zombies stayed");
		Assert.True(GameObject.FindGameObjectsWithTag("PowerUp").Length > powerUps, "no power-up dropped");

		// Nobody answers: the dialog counts down and the results show the zombie-mode score.
		Assert.True(Play.Until(() => Application.loadedLevel == 6, 4f), "no results");
		Assert.True(Play.Until(() => Play.Get<Text>("results/gamescore").text == "GameScore: " + points.text, 4f));
		Assert.StartsWith("Kills: " + dead.Count + "\n", Play.Get<Text>("results/points").text);

		// Back in the main menu the zombie-mode leaderboard has the score.
		Assert.True(Play.Until(() => Application.loadedLevel == 1, 8f), "results did not return to the menu");
		Play.Wait(1f);
		Play.Click("main_menu/mask/buttons/sub_1/button");
		Play.Wait(1f);
		Play.Click("google_menu/mask/buttons/sub_1/button");
		Assert.Contains("LEADERBOARD_ZOMBIEMODE: " + 100 * dead.Count, PlayGamesPlatform.Instance.lastShownUI);
		Play.Clean();
	}

	static void Escape() { Commands.Run("key Escape", n => Play.Wait(n / 60f)); }

	[Fact]
	public void ADeadZombieComesBackAtASpawnPointAfterTheDelayNotCountingThePause()
	{
		Play.Boot();
		// Seed 1 draws a map where the player is walled in, so he outlives the zombies' respawn.
		StartZombieMode(1);
		Assert.True(Play.Until(() => Zombies().Length > 0, 10f), "no zombie came out");
		GameObject zombie = Zombies()[0];
		ZombiHealth health = zombie.GetComponent<ZombiHealth>();
		GameSetupZombiMode setup = GameObject.FindGameObjectWithTag(Tags.gameController).GetComponent<GameSetupZombiMode>();
		List<Vector3> spawnPoints = (List<Vector3>)typeof(GameSetupSingleplayer)
			.GetField("spawnPoints", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(setup);

		// It dies: stops, lies for resetAfterDeadTime, then deactivates itself, reset for reuse.
		health.health = 0;
		Host.Step();
		Assert.False(zombie.GetComponent<ZombiAgent>().enabled || zombie.GetComponent<NaviAgent>().enabled);
		float died = Time.time;
		Assert.True(Play.Until(() => !zombie.activeSelf, health.resetAfterDeadTime + 0.5f), "the dead zombie stayed");
		Assert.InRange(Time.time - died, health.resetAfterDeadTime - 0.1f, health.resetAfterDeadTime + 0.1f);
		Assert.Equal(1, health.health);

		// The in-game menu (Escape) holds the respawn delay while it is open.
		Play.Wait(2f);
		Escape();
		Play.Wait(setup.respawnDelay + 1f);
		Assert.False(zombie.activeSelf, "came back while the game was paused");
		Escape();
		float resumed = Time.time;
		Assert.True(Play.Until(() => zombie.activeSelf, setup.respawnDelay), "the zombie did not come back");
		Assert.InRange(Time.time - resumed, setup.respawnDelay - 2.1f, setup.respawnDelay - 1.7f);

		// Back at a spawn point, alive, its agents on: it walks again.
		Assert.Contains(zombie.transform.position, spawnPoints);
		Assert.Equal(1, health.health);
		Assert.True(zombie.GetComponent<ZombiAgent>().enabled && zombie.GetComponent<NaviAgent>().enabled && zombie.GetComponent<ZombieSoundFx>().enabled);
		Vector3 at = zombie.transform.position;
		Assert.True(Play.Until(() => zombie.transform.position != at, 2f), "the zombie does not move");

		// Its map is rebuilt again: a range 2 bomb three cells left of it marks two cells each way.
		Vector3 cell = new Vector3(Mathf.Round(zombie.transform.position.x), 0, Mathf.Round(zombie.transform.position.z));
		PlayerAction action = GameObject.FindGameObjectWithTag(Tags.player).GetComponent<PlayerAction>();
		action.CollectPowerUp(PowerUps.range);
		action.PlaceBomb(cell + Vector3.left * 3, 0f);
		Play.Wait(0.6f);
		EnviNode[] scanned = zombie.GetComponent<ZombieEnviAgent>().nodes.Where(n => n != null).ToArray();
		Assert.Contains(scanned, n => n.dangerous);
		Assert.False(scanned.Single(n => n.position == cell).dangerous);
		Play.Clean();
	}
}
