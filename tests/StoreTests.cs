/*
 * Exercises the economy around the game from the main menu: Soomla goods and balances, energy
 * spent on match starts and refilled by the time stored in the "reload" preference, ads, Batch
 * offers, and Google Play Games sign-in, boards and held-back submissions. Helpers open the shop,
 * start a singleplayer match, rewind the refill clock, play or lose a match, and read the last
 * Play Games screen. The tests chain these helpers with clicks on dialogs whose paths sit in
 * constants. A fresh Play.Boot gives 100 coins and 10 energy, and Play.Boot(keepPrefs: true)
 * restarts with the saved state. Switches for sign-in, ad result, billing and Batch features are
 * set back in finally blocks so later tests see the defaults.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Batch;
using GooglePlayGames;
using Soomla.Store;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using Xunit;

/// <summary>The store, energy, ads, offers and Google Play around the game, played from the main menu.</summary>
public class StoreTests
{
	/// <summary>
	/// Bodies of the two-button dialog, the three-button dialog and the one-button message.
	/// </summary>
	const string D2 = "Dialog2Buttons/dialog_2_buttons/body/";
	const string D3 = "Dialog3Buttons/dialog_3_buttons/body/";
	const string Msg = "Message/message/body/";
	/// <summary>
	/// Shop labels for coins and for energy. The energy label can differ from the stored balance,
	/// as it does with unlimited energy.
	/// </summary>
	const string Coins = "shop_menu/currency_background/currency_amount";
	const string EnergyShown = "shop_menu/currency_background/emergie_amount";

	static string Text(string path) { return Play.Get<Text>(path).text; }
	static int Balance(string id) { return StoreInventory.GetItemBalance(id); }
	/// <summary>
	/// Only checks whether an object exists at the path, so a closed dialog or a tab that is not
	/// open counts as not shown.
	/// </summary>
	static bool Shown(string path) { return Play.Find(path) != null; }

	static void OpenShop()
	{
		// Slot 2 of the main menu opens the shop, and half a second lets its animation settle.
		Play.Click("main_menu/mask/buttons/sub_2/button");
		Play.Wait(0.5f);
	}

	/// <summary>Play, single player, Start: the match starts if an energy could be spent.</summary>
	static void StartSingleplayer()
	{
		// If the saved "LastGameMode" is 1, the game menu's main button opens the singleplayer
		// menu directly; otherwise slot 0 does. The start button then spends one energy or shows
		// the no-energy dialog.
		Play.Click("main_menu/main/button");
		Play.Wait(0.5f);
		Play.Click(PlayerPrefs.GetInt("LastGameMode", 0) == 1 ? "game_menu/main/button" : "game_menu/mask/buttons/sub_0/button");
		Play.Wait(1f);
		Play.Click("singleplayer_menu/main/button");
	}

	/// <summary>Writes the last refill time back by the given time, as that much real time passing looks to the game.</summary>
	static void TimePassed(TimeSpan span)
	{
		// The game reads this string as the last refill time, so subtracting span looks like span
		// of real time passing. TimeSpan.Zero sets the clock to now, which holds off any refill
		// for the moment.
		PlayerPrefs.SetString("reload", (DateTime.UtcNow - span).ToString());
	}

	[Fact]
	public void FirstStartGivesTheStarterKitOnceAndSignsIn()
	{
		// A first boot with a player name gives a starter kit of 100 coins, 10 energy and three
		// equipped goods. Sign-in succeeds under that name and saves cloud data to the file named
		// by GPG_STATE_FILE.
		Play.Boot(player: "Anna");
		Assert.Equal("100", Text(Coins));
		Assert.Equal("10", Text(EnergyShown));
		foreach (string good in new[] { "bomberdude_1", "bomberdude_helmet_1", "bomb_standart_black" })
			Assert.True(StoreInventory.IsVirtualGoodEquipped(good), good);
		Assert.True(Social.localUser.authenticated);
		Assert.Equal("Anna", Social.localUser.userName);
		Assert.True(File.Exists(Environment.GetEnvironmentVariable("GPG_STATE_FILE")), "cloud data not saved");

		PlayGameManager social = Play.Get<PlayGameManager>("Social");
		DateTime earlier = new DateTime(2020, 5, 4, 3, 2, 1);
		// A known refill time is written to the cloud data and must be read back unchanged after
		// the restart. Coins and energy stay at 100 and 10, so the starter kit is not given twice.
		social.CloudData = new CloudData { LastEnergyReload = earlier };
		Play.Boot(keepPrefs: true, player: "Anna");
		Assert.Equal(earlier, Play.Get<PlayGameManager>("Social").CloudData.LastEnergyReload);
		Assert.Equal("100", Text(Coins));
		Assert.Equal("10", Text(EnergyShown));
		Play.Clean();
	}

	[Fact]
	public void AGameStartSpendsEnergyAndTimeRefillsIt()
	{
		Play.Boot();
		StartSingleplayer();
		// Level 3 is the match; starting it took one energy, from 10 to 9.
		Assert.True(Play.Until(() => Application.loadedLevel == 3, 5f), "the match did not start");
		Assert.Equal(9, Balance("one_energy_pack"));

		Play.Load(1);
		Play.Wait(0.5f);
		// 9 − 7 leaves 2. With 25 minutes gone and the ten-minute step the other tests show, two
		// whole steps bring it to 4, and the 5 minutes left over make the next energy due in about
		// five minutes. Host.Step gives the game one frame to check the clock.
		StoreInventory.TakeItem("one_energy_pack", 7);
		TimePassed(TimeSpan.FromMinutes(25));
		Host.Step();
		Assert.Equal("4", Text(EnergyShown));
		// Clicking the currency bar opens a message with the time to the next energy.
		Play.Click("shop_menu/currency_background");
		Assert.Matches("Next energy in 0[45]:[0-5][0-9]", Text(Msg + "text"));
		Play.Clean();
	}

	[Fact]
	public void WithoutEnergyTheDialogOffersBuyFreeOrWait()
	{
		Play.Boot();
		// Emptying the energy and setting the clock to now makes a match start open the
		// three-button no-energy dialog.
		StoreInventory.TakeItem("one_energy_pack", 10);
		TimePassed(TimeSpan.Zero);
		StartSingleplayer();
		Assert.Equal("Buy Energy", Text(D3 + "confirm/text"));
		Assert.Equal("Free Energy", Text(D3 + "decline/text"));
		Assert.Equal("Wait", Text(D3 + "cancle/text"));
		Assert.StartsWith("Your Dude is tired!", Text(D3 + "text"));

		// Decline is the free-energy ad; it grants one energy shortly after the message closes.
		Play.Click(D3 + "decline");
		Assert.Equal("You got the Energy!", Text(Msg + "text"));
		Play.Click(Msg + "ok");
		Assert.True(Play.Until(() => Balance("one_energy_pack") == 1, 1f), "no energy for the ad");

		// The ad energy pays for one match (1 to 0), so the next start from the menu shows the
		// dialog again.
		Play.Click("singleplayer_menu/main/button");
		Assert.True(Play.Until(() => Application.loadedLevel == 3, 5f), "the match did not start");
		Play.Load(1);
		Play.Wait(0.5f);
		StartSingleplayer();
		// Cancel only closes the dialog. Confirm opens the shop on the energy tab and stays on
		// level 1.
		Play.Click(D3 + "cancle");
		Assert.False(Shown(D3 + "text"));
		Play.Click("singleplayer_menu/main/button");
		Play.Click(D3 + "confirm");
		Play.Wait(0.5f);
		Assert.True(Play.Get<Animator>("shop_menu").GetBool("Show"), "the shop is not shown");
		Assert.True(Shown("shop_menu/tab_2/one_energy_pack") && !Shown("shop_menu/tab_1"));
		Assert.Equal(1, Application.loadedLevel);

		// Once time has brought energy back, the dialog closes by itself.
		Play.Click("singleplayer_menu/main/button");
		// Rewinding the clock by one ten-minute step brings an energy back, and the open dialog
		// closes itself within a second.
		Assert.True(Shown(D3 + "text"));
		TimePassed(TimeSpan.FromMinutes(10));
		Assert.True(Play.Until(() => !Shown(D3 + "text"), 1f), "the energy dialog stayed open after a refill");
		Play.Clean();
	}

	/// <summary>
	/// The texture name on the body child shows which skin is equipped or previewed.
	/// </summary>
	static string BodyTexture(GameObject dude) { return dude.transform.FindChild("body").renderer.material.mainTexture.name; }

	[Fact]
	public void BuyingASkinWithCoinsEquipsIt()
	{
		Play.Boot();
		OpenShop();
		Play.Click("shop_menu/tab_1/bomberdude_2/buy_button");
		// 100 − 75 leaves 25. The bought skin is equipped at once, its buy button is disabled and
		// the menu figure wears it.
		Assert.Equal("Do you want to buy Red Dude for 75", Text(D2 + "text"));
		Play.Click(D2 + "yes");
		Assert.Equal("25", Text(Coins));
		Assert.Equal("Congratulation, your purchase has been completed.", Text(Msg + "text"));
		Assert.True(StoreInventory.IsVirtualGoodEquipped("bomberdude_2"));
		Assert.False(Play.Get<Button>("shop_menu/tab_1/bomberdude_2/buy_button").interactable);
		Assert.Equal("bomberdude_2", BodyTexture(Play.Find("dude")));
		Play.Clean();
	}

	[Fact]
	public void OwnedSkinsAreEquippedAndSkinsPreviewed()
	{
		Play.Boot();
		OpenShop();
		GameObject dude = Play.Find("dude");
		// Clicking an item instead of its buy button previews it. Switching to the energy tab ends
		// the preview, and leaving the shop puts the equipped skin back.
		Play.Click("shop_menu/tab_1/bomberdude_hat_1");
		Assert.True(dude.transform.FindChild("cylinder").gameObject.activeSelf, "no hat previewed");
		Play.Click("shop_menu/energie");
		Assert.False(dude.transform.FindChild("cylinder").gameObject.activeSelf, "preview not ended");
		Play.Click("shop_menu/skins");
		Play.Click("shop_menu/tab_1/bomberdude_2");
		Assert.Equal("bomberdude_2", BodyTexture(dude));
		Play.Click("shop_menu/back");
		Assert.Equal("bomberdude_1", BodyTexture(dude));

		// Once the skin is owned, its buy button equips it without a dialog, and the skin it
		// replaced can be equipped again.
		StoreInventory.GiveItem("bomberdude_2", 1);
		OpenShop();
		Play.Click("shop_menu/tab_1/bomberdude_2/buy_button");
		Assert.True(StoreInventory.IsVirtualGoodEquipped("bomberdude_2"));
		Assert.Equal("bomberdude_2", BodyTexture(dude));
		Assert.True(Play.Get<Button>("shop_menu/tab_1/bomberdude_1/buy_button").interactable);
		Play.Clean();
	}

	[Fact]
	public void EnergyForCoinsAndCoinsForAnAd()
	{
		Play.Boot();
		OpenShop();
		// Energy for coins: 100 − 20 = 80 coins and 10 + 1 = 11 energy.
		Play.Click("shop_menu/energie");
		Play.Click("shop_menu/tab_2/one_energy_pack/buy_button");
		Assert.Equal("Do you want to buy Energy for 20", Text(D2 + "text"));
		Play.Click(D2 + "yes");
		Assert.Equal("80", Text(Coins));
		Assert.Equal("11", Text(EnergyShown));
		Play.Click(Msg + "ok");

		// The coins tab's ad pack adds 10 coins once the ad ends: 80 + 10 = 90.
		Play.Click("shop_menu/coins");
		Play.Click("shop_menu/tab_3/ads_coins_pack/buy_button");
		Assert.Equal("You got the 10 Coins!", Text(Msg + "text"));
		Assert.True(Play.Until(() => Text(Coins) == "90", 1f), "no coins for the ad");
		Play.Clean();
	}

	[Fact]
	public void ASaleOfferHalvesSkinPricesFor24Hours()
	{
		Play.Boot();
		// The offer takes effect at the next boot. The sale halves skin prices, so 75 shows as 38,
		// and it badges sale items; the default skin gets no badge.
		BatchPlugin.HandInOffer(new Offer { Features = { new Feature { Reference = "sale_offer" } } });
		Play.Boot(keepPrefs: true);
		Assert.Equal("38", Text("shop_menu/tab_1/bomberdude_2/price"));
		Assert.True(Shown("shop_menu/tab_1/bomb_pumpkin/sale"));
		Assert.False(Shown("shop_menu/tab_1/bomberdude_1/sale"));
		OpenShop();
		Play.Click("shop_menu/tab_1/bomb_pumpkin/buy_button");
		Play.Click(D2 + "yes");
		// The pumpkin bomb costs 50 during the sale: 100 − 50 = 50.
		Assert.Equal("50", Text(Coins));

		// "sale_offer" holds the sale's start. At 23 hours the hat still shows its sale price of
		// 25; at 25 hours it shows the full 50 and no badge.
		PlayerPrefs.SetString("sale_offer", (DateTime.UtcNow - TimeSpan.FromHours(23)).ToString());
		Play.Boot(keepPrefs: true);
		Assert.Equal("25", Text("shop_menu/tab_1/bomberdude_hat_1/price"));
		PlayerPrefs.SetString("sale_offer", (DateTime.UtcNow - TimeSpan.FromHours(25)).ToString());
		Play.Boot(keepPrefs: true);
		Assert.Equal("50", Text("shop_menu/tab_1/bomberdude_hat_1/price"));
		Assert.False(Shown("shop_menu/tab_1/bomberdude_hat_1/sale"));
		Play.Clean();
	}

	[Fact]
	public void EquippedSkinsShowOnTheMenuFigureAndInAMatch()
	{
		Play.Boot();
		OpenShop();
		// Each good is given and then equipped through its buy button.
		foreach (string good in new[] { "bomberdude_2", "bomberdude_hat_1", "bomb_pumpkin" })
		{
			StoreInventory.GiveItem(good, 1);
			Play.Click("shop_menu/tab_1/" + good + "/buy_button");
		}
		// One good equipped a category: the goods they replaced can be equipped again.
		foreach (string good in new[] { "bomberdude_1", "bomberdude_helmet_1", "bomb_standart_black" })
			Assert.True(Play.Get<Button>("shop_menu/tab_1/" + good + "/buy_button").interactable, good);
		Play.Click("shop_menu/back");
		GameObject dude = Play.Find("dude");
		Assert.Equal("bomberdude_2", BodyTexture(dude));
		Assert.Equal("bomberdude_hat_1", dude.transform.FindChild("cylinder").renderer.material.mainTexture.name);
		// The hat replaces the standard helmet, which is hidden.
		Assert.False(dude.transform.FindChild("standart_helmet").gameObject.activeSelf);

		// Kept over a restart, into the match.
		Play.Boot(keepPrefs: true);
		StartSingleplayer();
		// PlayerAction is enabled only when the countdown ends, so the test waits for it before
		// laying a bomb.
		Assert.True(Play.Until(() => Application.loadedLevel == 3 && GameObject.FindGameObjectWithTag("Player") != null, 5f), "the match did not start");
		dude = GameObject.FindGameObjectWithTag("Player");
		PlayerAction action = dude.GetComponent<PlayerAction>();
		Assert.True(Play.Until(() => action.enabled, 10f), "the countdown did not end");
		Assert.Equal("bomberdude_2", BodyTexture(dude));
		Assert.True(dude.transform.FindChild("cylinder").gameObject.activeSelf, "no hat in the match");
		// A one-frame touch at (1072, 180) lays a bomb, which shows the pumpkin model and hides
		// the standard one.
		Input.TouchDown(new Vector2(1072f, 180f));
		Host.Step();
		Input.TouchUp();
		Assert.True(Play.Until(() => GameObject.FindGameObjectWithTag("Bomb") != null, 1f), "no bomb laid");
		Transform bomb = GameObject.FindGameObjectWithTag("Bomb").transform;
		Assert.True(bomb.FindChild("bomb/pumpkin").gameObject.activeSelf && !bomb.FindChild("bomb/standart").gameObject.activeSelf);
		Play.Clean();
	}

	/// <summary>
	/// Clicks a Google menu slot and returns what the Play Games platform last showed: slot 1 shows
	/// leaderboards and slot 2 achievements. When signed out it returns null and a log-in dialog
	/// appears instead.
	/// </summary>
	static string Board(int button)
	{
		Play.Click("google_menu/mask/buttons/sub_" + button + "/button");
		return PlayGamesPlatform.Instance.lastShownUI;
	}

	[Fact]
	public void TheGoogleMenuShowsBoardsWhenSignedInAndOffersLogInWhenNot()
	{
		Play.Boot();
		Play.Click("main_menu/mask/buttons/sub_1/button");
		Assert.StartsWith("Leaderboards", Board(1));
		Assert.StartsWith("Achievements", Board(2));
		try
		{
			// With sign-in canceled, a new boot stays signed out; allowing sign-in and pressing
			// LogIn signs in on the spot. The finally clears the switch so later tests sign in as
			// usual.
			PlayGamesLocalUser.signInCanceledForTests = true;
			Play.Boot();
			Assert.False(Social.localUser.authenticated);
			Play.Click("main_menu/mask/buttons/sub_1/button");
			Assert.Null(Board(2));
			Assert.Equal("LogIn", Text(D2 + "yes/text"));
			PlayGamesLocalUser.signInCanceledForTests = false;
			Play.Click(D2 + "yes");
			Assert.True(Social.localUser.authenticated);
			Assert.StartsWith("Leaderboards", Board(1));
		}
		finally { PlayGamesLocalUser.signInCanceledForTests = false; }
		Play.Clean();
	}

	/// <summary>A single player match left by the in-game menu's Quit, to the results and back to the main menu.</summary>
	static void PlayAMatchToTheResults()
	{
		StartSingleplayer();
		Assert.True(Play.Until(() => Application.loadedLevel == 3, 5f), "the match did not start");
		Play.Wait(1f);
		// Escape opens the in-game menu, and the command's frame count is turned into seconds at
		// 60 frames each.
		Commands.Run("key Escape", n => Play.Wait(n / 60f));
		Play.Click("ingame_menu/menu/quit");
		Play.Click(D2 + "yes");
		// Quitting leads to the results (level 6), which return to the main menu by themselves.
		Assert.True(Play.Until(() => Application.loadedLevel == 6, 3f), "no results");
		Assert.True(Play.Until(() => Application.loadedLevel == 1, 10f), "no way back from the results");
		Play.Wait(1f);
	}

	[Fact]
	public void ResultsAreSubmittedAndFailedOnesSentAfterTheNextSignIn()
	{
		try
		{
			// The first match is played signed out, so its results cannot be submitted; Board(2)
			// then only brings up the log-in dialog.
			PlayGamesLocalUser.signInCanceledForTests = true;
			Play.Boot();
			PlayAMatchToTheResults();
			PlayGamesLocalUser.signInCanceledForTests = false;
			Play.Click("main_menu/mask/buttons/sub_1/button");
			Board(2);
			Play.Click(D2 + "yes");
			// After sign-in the held-back results appear: one step on the achievement and a
			// leaderboard score of 0.
			Assert.Contains("ACHIEVEMENT_ID_02: 1 steps", Board(2));
			Assert.Contains("LEADERBOARD_SINGLEPLAYER: 0", Board(1));
			// Slot 3 leaves the Google menu. A second match played while signed in is submitted
			// directly and makes two steps.
			Play.Click("google_menu/mask/buttons/sub_3/button");
			Play.Wait(0.5f);
			PlayAMatchToTheResults();
			Play.Click("main_menu/mask/buttons/sub_1/button");
			Assert.Contains("ACHIEVEMENT_ID_02: 2 steps", Board(2));
		}
		finally { PlayGamesLocalUser.signInCanceledForTests = false; }
		Play.Clean();
	}

	[Fact]
	public void OffersGrantTheirKnownGoodsAndFailedRestoresAreRetriedSixTimes()
	{
		List<Feature> sale = new List<Feature> { new Feature { Reference = "sale_offer" } };
		try
		{
			Play.Boot();
			// no_energy_offer becomes a good with balance 1, and the energy pack resource adds 3:
			// 10 + 3 = 13.
			BatchPlugin.HandInOffer(new Offer
			{
				Features = { new Feature { Reference = "no_energy_offer" }, new Feature { Reference = "golden_bomb" } },
				Resources = { new Resource { Reference = "one_energy_pack", Quantity = 3 }, new Resource { Reference = "gems", Quantity = 5 } }
			});
			Assert.Equal(1, Balance("no_energy_offer"));
			Assert.Equal(13, Balance("one_energy_pack"));
			// Restores at 3 s, then six retries 10 s apart: the last at 63 s.
			Play.Until(() => Time.time > 60f, 60f);
			// The sale is handed in only after 60 s of game time, so it has to be picked up by the
			// retry at 63 s, within 4 s.
			BatchPlugin.HandInFeatures(sale);
			Assert.True(Play.Until(() => Balance("sale_offer") == 1, 4f), "the sixth retry did not come");

			// A fresh boot waits past 64 s, after the last retry, before handing in the sale, so
			// 15 more seconds bring no grant and the balance stays 0.
			BatchPlugin.HandInFeatures(null);
			Play.Boot();
			Play.Until(() => Time.time > 64f, 64f);
			BatchPlugin.HandInFeatures(sale);
			Play.Wait(15f);
			Assert.Equal(0, Balance("sale_offer"));
		}
		finally { BatchPlugin.HandInFeatures(null); }
		Play.Clean();
	}

	[Fact]
	public void TheEndlessKitAndANoEnergyOfferMakeEnergyUnlimited()
	{
		Play.Boot();
		// 100 + 900 = 1000 coins, all spent on the endless kit. Energy then shows 99999, and a
		// match start leaves the stored 10 untouched.
		StoreInventory.GiveItem("currency_coins", 900);
		OpenShop();
		Play.Click("shop_menu/energie");
		Play.Click("shop_menu/tab_2/endless_energy_kit/buy_button");
		Assert.Equal("0", Text(Coins));
		Assert.Equal("99999", Text(EnergyShown));
		Play.Click(Msg + "ok");
		StartSingleplayer();
		Assert.True(Play.Until(() => Application.loadedLevel == 3, 5f), "the match did not start");
		Assert.Equal(10, Balance("one_energy_pack"));

		Play.Boot();
		// A no-energy offer has the same effect after a restart. "energy_offer" holds its start,
		// and once that is 25 hours back the label shows the stored 10 again.
		BatchPlugin.HandInOffer(new Offer { Features = { new Feature { Reference = "no_energy_offer" } } });
		Play.Boot(keepPrefs: true);
		Assert.Equal("99999", Text(EnergyShown));
		StartSingleplayer();
		Assert.True(Play.Until(() => Application.loadedLevel == 3, 5f), "the match did not start");
		Assert.Equal(10, Balance("one_energy_pack"));
		// The offer's 24 hours are over.
		PlayerPrefs.SetString("energy_offer", (DateTime.UtcNow - TimeSpan.FromHours(25)).ToString());
		Play.Boot(keepPrefs: true);
		Assert.Equal("10", Text(EnergyShown));
		Play.Clean();
	}

	// ---- the rules ----

	[Fact]
	public void RefillCountsWholeIntervalsUpToFiveAndStartsWhenBelow()
	{
		Play.Boot();
		// 10 − 8 leaves 2. Two hours would be twelve ten-minute steps, but the count stops at 5
		// and the timer shows 00:00.
		StoreInventory.TakeItem("one_energy_pack", 8);
		TimePassed(TimeSpan.FromHours(2));
		Host.Step();
		Assert.Equal("5", Text(EnergyShown));
		Play.Click("shop_menu/currency_background");
		Assert.Equal("Next energy in 00:00", Text(Msg + "text"));
		Play.Click(Msg + "ok");

		// Spending from a full bar starts the clock.
		StartSingleplayer();
		// Spending from 5 leaves 4, and the clock starts again at about ten minutes.
		Assert.True(Play.Until(() => Application.loadedLevel == 3, 5f), "the match did not start");
		Assert.Equal(4, Balance("one_energy_pack"));
		Play.Load(1);
		Play.Wait(0.5f);
		Assert.Equal("4", Text(EnergyShown));
		Play.Click("shop_menu/currency_background");
		Assert.Matches("Next energy in (09:5[0-9]|10:00)", Text(Msg + "text"));
		Play.Clean();
	}

	/// <summary>Lays a bomb where the player stands and waits for the end of the lost match.</summary>
	static void LoseTheMatch()
	{
		// Waits for the match, the player and the end of the countdown; dude is set inside the
		// condition so it can be checked in the same pass.
		GameObject dude = null;
		Assert.True(Play.Until(() => Application.loadedLevel == 3 && (dude = GameObject.FindGameObjectWithTag("Player")) != null
			&& dude.GetComponent<PlayerAction>().enabled, 10f), "the match did not start");
		// A bomb laid at the player's spot ends the match with a "Game Over!" dialog.
		Input.TouchDown(new Vector2(1072f, 180f));
		Host.Step();
		Input.TouchUp();
		Assert.True(Play.Until(() => Dialog2Buttons.isShowing, 10f), "the match did not end");
		Assert.StartsWith("Game Over!", Text(D2 + "text"));
	}

	[Fact]
	public void RetryAfterAMatchSpendsEnergyOrAtZeroOffersAnAd()
	{
		try
		{
			Play.Boot();
			// One energy is left and the clock set to now. The first match spends it, so the retry
			// finds 0 and offers the free-energy ad.
			StoreInventory.TakeItem("one_energy_pack", 9);
			TimePassed(TimeSpan.Zero);
			StartSingleplayer();
			LoseTheMatch();
			GameControllerScript game = Play.Get<GameControllerScript>("game_controller");
			Play.Click(D2 + "yes");
			Assert.Equal("Free Energy", Text(D2 + "yes/text"));
			Play.Click(D2 + "yes");
			Assert.Equal("You got the Energy!", Text(Msg + "text"));
			Play.Click(Msg + "ok");
			// A different GameControllerScript instance shows that the match restarted.
			Assert.True(Play.Until(() => Play.Find("game_controller") != null && Play.Get<GameControllerScript>("game_controller") != game, 5f), "no new match");

			LoseTheMatch();
			// Rewinding ten minutes during the lost match gives one energy, which the retry
			// spends, back to 0.
			TimePassed(TimeSpan.FromMinutes(10));
			game = Play.Get<GameControllerScript>("game_controller");
			Play.Click(D2 + "yes");
			Assert.True(Play.Until(() => Play.Find("game_controller") != null && Play.Get<GameControllerScript>("game_controller") != game, 5f), "no retry");
			Assert.Equal(0, Balance("one_energy_pack"));

			LoseTheMatch();
			// A skipped ad gives no energy, and after the message the game goes to the results
			// (level 6); finally sets the ad result back to finished.
			Advertisement.resultForTests = ShowResult.Skipped;
			Play.Click(D2 + "yes");
			Play.Click(D2 + "yes");
			Assert.Equal("You only get Energy when you view the ad in full length", Text(Msg + "text"));
			Play.Click(Msg + "ok");
			Assert.True(Play.Until(() => Application.loadedLevel == 6, 5f), "no results");
		}
		finally { Advertisement.resultForTests = ShowResult.Finished; }
		Play.Clean();
	}

	[Fact]
	public void PurchasesNeedEnoughCoins()
	{
		Play.Boot();
		// 100 − 90 leaves 10, below the 20 the energy pack costs, so the purchase is refused and
		// neither balance changes.
		StoreInventory.TakeItem("currency_coins", 90);
		OpenShop();
		Play.Click("shop_menu/energie");
		Play.Click("shop_menu/tab_2/one_energy_pack/buy_button");
		Play.Click(D2 + "yes");
		Assert.Equal("You have not enough Coins!", Text(D2 + "text"));
		Play.Click(D2 + "no");
		Assert.True(Shown("shop_menu/tab_2"));
		Assert.Equal("10", Text(Coins));
		Assert.Equal("10", Text(EnergyShown));
		// Yes leads to the coins tab.
		Play.Click("shop_menu/tab_2/one_energy_pack/buy_button");
		Play.Click(D2 + "yes");
		Play.Click(D2 + "yes");
		Assert.True(Shown("shop_menu/tab_3/coins_pack_100") && !Shown("shop_menu/tab_2"));
		Assert.Equal("10", Text(Coins));

		// 10 + 70 = 80 buys the five-pack, leaving 0 coins and 10 + 5 = 15 energy.
		StoreInventory.GiveItem("currency_coins", 70);
		Play.Click("shop_menu/energie");
		Play.Click("shop_menu/tab_2/five_energy_pack/buy_button");
		Play.Click(D2 + "yes");
		Assert.Equal("0", Text(Coins));
		Assert.Equal("15", Text(EnergyShown));
		Play.Click(Msg + "ok");
		Play.Clean();
	}

	[Fact]
	public void OnlyAPaidBillingGivesACoinPack()
	{
		try
		{
			Play.Boot();
			OpenShop();
			Play.Click("shop_menu/coins");
			// Without paid billing the coin pack fails with a message and coins stay at 100; with
			// billingPaidForTests it adds 500, giving 600.
			Play.Click("shop_menu/tab_3/coins_pack_500/buy_button");
			Assert.Equal("The billing is not supported.", Text(Msg + "text"));
			Assert.Equal("100", Text(Coins));
			Play.Click(Msg + "ok");
			SoomlaStore.billingPaidForTests = true;
			Play.Click("shop_menu/tab_3/coins_pack_500/buy_button");
			Assert.Equal("600", Text(Coins));
			Assert.Equal("Congratulation, your purchase has been completed.", Text(Msg + "text"));
			Play.Click(Msg + "ok");
		}
		finally { SoomlaStore.billingPaidForTests = false; }
		Play.Clean();
	}

	[Fact]
	public void FailedSubmissionsAreKeptOverARestartAndSentOnce()
	{
		try
		{
			// A hat bought while signed out leaves its achievements unsent. They are kept across
			// the restart, appear after sign-in, and "failed_archievements" is emptied so they are
			// sent only once.
			PlayGamesLocalUser.signInCanceledForTests = true;
			Play.Boot();
			OpenShop();
			Play.Click("shop_menu/tab_1/bomberdude_hat_1/buy_button");
			Play.Click(D2 + "yes");
			Play.Click(Msg + "ok");
			Play.Boot(keepPrefs: true);
			PlayGamesLocalUser.signInCanceledForTests = false;
			Play.Click("main_menu/mask/buttons/sub_1/button");
			// Board(1) while signed out only brings up the log-in dialog.
			Board(1);
			Play.Click(D2 + "yes");
			string shown = Board(2);
			Assert.Contains("ACHIEVEMENT_ID_1: 100%", shown);
			Assert.Contains("ACHIEVEMENT_ID_4: 1 steps", shown);
			Assert.Equal("", PlayerPrefs.GetString("failed_archievements"));
		}
		finally { PlayGamesLocalUser.signInCanceledForTests = false; }
		Play.Clean();
	}
}
