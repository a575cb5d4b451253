/*
 * Drives the start-up scenes through the Play, Host and Commands helpers as a player would. Each
 * test boots the game, clicks paths in the scene hierarchy, advances simulated time with Play.Wait
 * or Play.Until, and checks animator flags, UI text, statics and player prefs. Play.Boot lands on
 * the main menu, and Play.Boot(keepPrefs: true) acts as a restart that keeps saved preferences.
 * Statics such as GameSettings.players and SaleInfoLabel.SaleState outlive a boot, so tests set
 * them first where the outcome depends on them. The sale test also answers the game's web request
 * itself through a local TCP listener and Answer.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The intro, the menus of the main menu, the results scene and the menu's decoration, played as a player would.</summary>
public class StartTests
{
	/// <summary>
	/// A menu counts as open by its Animator's "Show" flag, not by whether its object is active.
	/// </summary>
	static bool Shown(string menu) { return Play.Get<Animator>(menu).GetBool("Show"); }

	/// <summary>
	/// The argument is a button slot in the singleplayer menu, not a player count: slot 1 gives
	/// five players below.
	/// </summary>
	static bool Pressed(int bots) { return Play.Get<Animator>("singleplayer_menu/mask/buttons/sub_" + bots + "/button").GetBool("Pressed"); }

	/// <summary>
	/// Switch and mode buttons show their state through the sprite name, so several asserts compare
	/// against it.
	/// </summary>
	static string Sprite(string path) { return Play.Get<Image>(path).sprite.name; }

	/// <summary>
	/// Handed to Commands.Run as its way to spend time: each requested frame becomes one Host.Step.
	/// </summary>
	static readonly Action<int> Frames = n => { for (int i = 0; i < n; i++) Host.Step(); };

	/// <summary>
	/// Sale badge on the shop button of the main menu; enabled only once a sale is known.
	/// </summary>
	const string SaleImage = "main_menu/mask/buttons/sub_2/button/sale";
	/// <summary>
	/// Prefix for the two-button dialog's body; child names such as "titel", "yes" and "no" are
	/// appended to it.
	/// </summary>
	const string Dialog = "Dialog2Buttons/dialog_2_buttons/body/";

	[Fact]
	public void IntroFadesToTheMainMenuAfterThreeSeconds()
	{
		// Play.Boot lands on the main menu, so the host is reset and the scene builders registered
		// again before Host.Start(0) runs scene 0, the intro, from its beginning.
		Play.Boot();
		Host.Reset();
		SceneBuilders.RegisterAll();
		Host.Start(0);
		Image fader = Play.Get<Image>("Fader");
		// At 2.9 s the intro is still loaded with its fader off, and by 3.1 s the fade has begun,
		// which pins the switch between those two marks.
		Play.Wait(2.9f);
		Assert.Equal(0, Application.loadedLevel);
		Assert.False(fader.enabled);
		Play.Wait(0.2f);
		Assert.True(fader.enabled, "the fade to the main menu did not begin after 3 s");
		// The change to level 1 must follow within 3 s of the fade starting, and the main menu's
		// Show flag is set a moment later.
		Assert.True(Play.Until(() => Application.loadedLevel == 1, 3f));
		Play.Wait(0.1f);
		Assert.True(Shown("main_menu"));
		Play.Clean();
	}

	[Fact]
	public void MainMenuButtonsOpenTheMenusAndBackReturns()
	{
		Play.Boot();
		// Triples of a button path inside main_menu, the menu it opens, and that menu's back
		// button; the four triples cover play, options, the Google menu and the shop.
		string[] ways = { "main/button", "game_menu", "mask/buttons/sub_3/button", "mask/buttons/sub_0/button", "option_menu", "mask/buttons/sub_3/button",
			"mask/buttons/sub_1/button", "google_menu", "mask/buttons/sub_3/button", "mask/buttons/sub_2/button", "shop_menu", "back" };
		// Stepping by three takes one triple per pass, and the main-menu check at the top of each
		// pass proves that the previous back button returned there.
		for (int i = 0; i < ways.Length; i += 3)
		{
			Assert.True(Shown("main_menu"));
			Play.Click("main_menu/" + ways[i]);
			// Half a second lets the show and hide transitions settle before the flags are read.
			Play.Wait(0.5f);
			Assert.False(Shown("main_menu"));
			Assert.True(Shown(ways[i + 1]), ways[i + 1] + " not shown");
			Play.Click(ways[i + 1] + "/" + ways[i + 2]);
			Play.Wait(0.5f);
			Assert.False(Shown(ways[i + 1]), ways[i + 1] + " still shown");
		}
		Assert.True(Shown("main_menu"));
		Play.Clean();
	}

	[Fact]
	public void QuitDialogQuitsAfterConfirmAndFade()
	{
		Play.Boot();
		// Slot 3 of the main menu opens the quit dialog rather than a menu.
		Play.Click("main_menu/mask/buttons/sub_3/button");
		Assert.Equal("Quit Game", Play.Get<Text>(Dialog + "titel").text);
		Play.Click(Dialog + "no");
		// Two seconds after "no", the dialog object is gone and no quit has been asked for.
		Play.Wait(2f);
		Assert.False(Host.quitRequested);
		Assert.Null(Play.Find("Dialog2Buttons/dialog_2_buttons"));
		Play.Click("main_menu/mask/buttons/sub_3/button");
		Play.Click(Dialog + "yes");
		// Right after "yes" no quit has been asked for yet; it waits for the screen fade, which
		// the Fader check then shows.
		Assert.False(Host.quitRequested);
		Assert.True(Play.Until(() => Host.quitRequested, 3f));
		Assert.True(Play.Get<Image>("Fader").enabled);
		Play.Clean();
	}

	[Fact]
	public void QuitConfirmedWhileTheMenuFadesInStillQuits()
	{
		Play.Boot();
		// The quit is confirmed right after boot, while the main menu is still fading in, and must
		// still arrive within 3 s.
		Play.Click("main_menu/mask/buttons/sub_3/button");
		Play.Click(Dialog + "yes");
		Assert.True(Play.Until(() => Host.quitRequested, 3f), "the fade-in works against the fade-out");
		Play.Clean();
	}

	[Fact]
	public void OptionSwitchesFlipAndAreKeptAfterARestart()
	{
		Play.Boot();
		Play.Click("main_menu/mask/buttons/sub_0/button");
		// One click on each of sound, music and vibration turns all three off, so all three
		// started on.
		for (int i = 0; i < 3; i++) Play.Click("option_menu/mask/buttons/sub_" + i + "/button");
		Assert.False(Options.sound || Options.music || Options.vibration);
		// After the restart the switches come back off from the saved values, and their button
		// sprites match.
		Play.Boot(keepPrefs: true);
		Assert.False(Options.sound || Options.music || Options.vibration);
		Assert.Equal("audio_off music_off vibration_off", Sprite("option_menu/mask/buttons/sub_0/button") + " " +
			Sprite("option_menu/mask/buttons/sub_1/button") + " " + Sprite("option_menu/mask/buttons/sub_2/button"));
		// One more click turns music back on, so the restored state still toggles.
		Play.Click("option_menu/mask/buttons/sub_1/button");
		Assert.True(Options.music);
		Assert.Equal("music_on", Sprite("option_menu/mask/buttons/sub_1/button"));
		Play.Clean();
	}

	[Fact]
	public void TypedNameIsKeptAfterARestart()
	{
		Play.Boot();
		// The field shows "Name" before anything is typed.
		Assert.Equal("Name", Play.Get<InputField>("name_menu/name").text);
		// Commands.Type returns whether it could type into the field; the short wait comes before
		// the restart reads the value back.
		Assert.True(Commands.Type("name_menu/name", "Anna Lena"));
		Play.Wait(0.1f);
		Play.Boot(keepPrefs: true);
		// Both the InputField and its visible text child must show the kept name.
		Assert.Equal("Anna Lena", Play.Get<InputField>("name_menu/name").text);
		Assert.Equal("Anna Lena", Play.Get<Text>("name_menu/name/text").text);
		Play.Clean();
	}

	[Fact]
	public void SingleplayerMenuRemembersThePlayers()
	{
		Play.Boot();
		Play.Click("main_menu/main/button");
		Play.Wait(0.5f);
		Play.Click("game_menu/mask/buttons/sub_0/button");
		// From the game menu, slot 0 opens the singleplayer menu with slot 0 pressed and three
		// players.
		Assert.True(Play.Until(() => Shown("singleplayer_menu") && Pressed(0), 2f));
		Assert.Equal(3, GameSettings.players);
		Play.Click("singleplayer_menu/mask/buttons/sub_1/button");
		// Slot 1 sets five players and takes the pressed state from slot 0, so only one slot is
		// pressed at a time.
		Assert.True(GameSettings.players == 5 && Pressed(1) && !Pressed(0));
		Assert.Equal("5 Players", Play.Get<Text>("singleplayer_menu/mask/buttons/sub_1/button/text").text);
		// Slot 3 is the singleplayer menu's back button.
		Play.Click("singleplayer_menu/mask/buttons/sub_3/button");
		Play.Wait(0.5f);
		// Clearing the static before reopening shows that the menu restores five from saved data
		// rather than from the leftover static.
		GameSettings.players = 0;
		Play.Click("game_menu/mask/buttons/sub_0/button");
		Assert.True(Play.Until(() => GameSettings.players == 5, 2f));
		Play.Click("singleplayer_menu/mask/buttons/sub_2/button");
		Assert.Equal(8, GameSettings.players);
		GameSettings.players = 0; // a restart begins with fresh statics
		// After the restart the game menu's main button shows the singleplayer sprite because the
		// last mode played is remembered; it opens the singleplayer menu with eight players and
		// only slot 2 pressed.
		Play.Boot(keepPrefs: true);
		Play.Click("main_menu/main/button");
		Play.Wait(0.5f);
		Assert.Equal("singleplayer_mode", Sprite("game_menu/main/button"));
		Play.Click("game_menu/main/button");
		Assert.True(Play.Until(() => GameSettings.players == 8, 2f));
		Assert.True(Pressed(2) && !Pressed(0) && !Pressed(1));
		Play.Clean();
	}

	[Fact]
	public void ResultsCountUpThenReturnToTheMainMenu()
	{
		Play.Boot();
		// Reset clears earlier counts so only the values set below feed the results scene.
		GameResults.Reset();
		GameResults.kills = 2;
		GameResults.hits = 1;
		GameResults.destroyedBoxes = 3;
		GameResults.collectedItems = 1;
		GameResults.placedBombs = 4;
		GameResults.destroyedBombs = 1;
		GameResults.ownKill = 1;
		Play.Load(Scenes.GameResults);
		Text score = Play.Get<Text>("results/gamescore");
		Play.Wait(1f);
		Assert.Equal("GameScore: 0", score.text); // held while the scene fades in
		// Every distinct score text is recorded. seen.Add is false for a text already seen, so the
		// wait ends on the first frame that shows "GameScore: 280", and more than five distinct
		// texts mean the score counted up in steps instead of jumping.
		HashSet<string> seen = new HashSet<string>();
		Assert.True(Play.Until(() => seen.Add(score.text) && score.text == "GameScore: 280", 6f), score.text);
		Assert.True(seen.Count > 5, "the score did not count up");
		// The points list shows one line per count, with destroyedBombs as "Chain of Bombs";
		// ownKill has no line.
		Assert.True(Play.Until(() => Play.Get<Text>("results/points").text == "Kills: 2\nHits: 1\nBoxes: 3\nItems: 1\nPlaced Bombs: 4\nChain of Bombs: 1", 1f));
		// The results scene then returns to the main menu by itself within 8 s.
		Assert.True(Play.Until(() => Application.loadedLevel == Scenes.MainMenu, 8f));
		Play.Clean();
	}

	[Fact]
	public void DecorationFlickersMovesFadesAndPresses()
	{
		Play.Boot();
		// Follows the light spot through three on/off changes, with on tracking the last state
		// seen.
		GameObject spot = Play.Find("lamp").transform.FindChild("light_spot").gameObject;
		bool on = spot.activeSelf;
		int flips = 0;
		Assert.True(Play.Until(() => { if (spot.activeSelf != on) { on = !on; flips++; } return flips == 3; }, 8f), "the light did not flicker");

		Material clouds = Play.Get<Renderer>("background/clouds").material;
		float offset = clouds.mainTextureOffset.x;
		Play.Wait(1f);
		// The cloud texture scrolls 0.02 along x in one second, compared to three decimals.
		Assert.Equal(0.02f, clouds.mainTextureOffset.x - offset, 3);

		Fade fade = Play.Get<Fade>("background");
		// FadeOut must finish within a second with the clouds fully transparent; FadeIn shows a
		// partial alpha after 0.1 s and then full alpha.
		fade.FadeOut();
		Assert.True(Play.Until(() => !fade.isFading, 1f));
		Assert.Equal(0f, clouds.color.a, 3);
		fade.FadeIn();
		Play.Wait(0.1f);
		Assert.True(clouds.color.a > 0f && clouds.color.a < 1f);
		Assert.True(Play.Until(() => !fade.isFading, 1f));
		Assert.Equal(1f, clouds.color.a, 3);

		Transform title = Play.Find("title").transform;
		// A press at x 640, y 360 + 3.5 × 72 = 612 shrinks the title to 0.85 while held, and it
		// returns to 1 after release.
		Input.SetMouse(new Vector3(640f, 360f + 3.5f * 72f, 0f), true);
		Play.Wait(0.5f);
		Assert.Equal(0.85f, title.localScale.x, 3);
		Input.SetMouse(Vector3.zero, false);
		Play.Wait(0.5f);
		Assert.Equal(1f, title.localScale.x, 3);

		Rect inset = Play.Get<GUITexture>("background").pixelInset;
		// The background inset is 1280 × 640, offset 40 up. The three-button menu's animator
		// starts disabled, yet its toggle still records a press.
		Assert.Equal("0 40 1280 640", inset.x + " " + inset.y + " " + inset.width + " " + inset.height);
		Assert.False(Play.Get<Animator>("three_button_menu").enabled);
		Play.Click("three_button_menu/toggle");
		Assert.True(Play.Get<Animator>("three_button_menu/toggle").GetBool("Pressed"));
		Play.Clean();
	}

	[Fact]
	public void ScrollbarSnapsToTheNextPageAfterASwipe()
	{
		Play.Boot();
		Transform carousel = Play.Find("carousel").transform;
		// Row at y = 360 − 3.5 × 72 = 108; the drag goes 108 px left, from x 640 to 532, and is
		// then released.
		float y = 360f - 3.5f * 72f;
		Commands.Run("touch 640 " + y, Frames);
		Commands.Run("move 532 " + y, Frames);
		Commands.Run("release", Frames);
		Play.Wait(1.5f);
		// After the snap, child 1 sits at the carousel's centre and child 0 one page, 2 units, to
		// its left.
		Assert.Equal(carousel.position.x, carousel.GetChild(1).position.x, 3);
		Assert.Equal(carousel.position.x - 2f, carousel.GetChild(0).position.x, 3);
		Play.Clean();
	}

	[Fact]
	public void DebugOverlayShowsTheCounts()
	{
		Play.Boot();
		GameResults.Reset();
		// Level 3 adds the debug overlay clone. The counts are set after loading, so the overlay
		// has to pick them up from the statics on a later frame.
		Play.Load(3);
		GameResults.kills = 4;
		GameResults.collectedItems = 2;
		Play.Wait(0.1f);
		string text = Play.Get<TextMesh>("mobile_debug(Clone)/text").text;
		Assert.Contains("Destroyed Items: 2\n", text);
		Assert.Contains("Kills: 4\n", text);
		Play.Clean();
	}

	[Fact]
	public async Task SaleLabelShowsTheSaleOnlyWhenTheStudioServerAnswers()
	{
		// Play points the studio's server at a closed port: no answer, no sale.
		SaleInfoLabel.SaleState = SaleInfoLabel.Sale.unknown;
		// With no answer from the server, the boot settles on noSale and hides the badge.
		Play.Boot();
		Assert.Equal(SaleInfoLabel.Sale.noSale, SaleInfoLabel.SaleState);
		Assert.False(Play.Get<Image>(SaleImage).enabled);
		// The previous value is kept so finally can restore it.
		string closed = Environment.GetEnvironmentVariable("STUDIO_HOST");
		// Port 0 lets the system choose a free loopback port, which is read back from
		// LocalEndpoint.
		TcpListener server = new TcpListener(IPAddress.Loopback, 0);
		server.Start();
		try
		{
			// The answer task starts before the boot so that a connection made during the boot is
			// accepted; the reply is the sale flag and the text, separated by a bar.
			Task<string> request = Answer(server, "true|some text");
			Environment.SetEnvironmentVariable("STUDIO_HOST", "127.0.0.1:" + ((IPEndPoint)server.LocalEndpoint).Port);
			// SaleState goes back to unknown so that the value seen after this boot comes from
			// this request.
			SaleInfoLabel.SaleState = SaleInfoLabel.Sale.unknown;
			Play.Boot(keepPrefs: true);
			// The request is already answered when Boot returns, so the sale check runs during the
			// boot.
			Assert.True(request.IsCompleted, "the studio's server was not asked");
			Assert.StartsWith("GET /BomberDudeSale.php ", await request);
			// "true" before the bar gives a sale, and the rest becomes SaleText.
			Assert.Equal(SaleInfoLabel.Sale.sale, SaleInfoLabel.SaleState);
			Assert.Equal("some text", SaleInfoLabel.SaleText);
			Assert.True(Play.Get<Image>(SaleImage).enabled);
			Play.Clean();
		}
		finally
		{
			// Runs even when an assertion fails, so no listener or changed host is left for other
			// tests.
			server.Stop();
			Environment.SetEnvironmentVariable("STUDIO_HOST", closed);
		}
	}

	/// <summary>
	/// Accepts one connection, reads once into a 4096-byte buffer, sends a fixed 200 reply and
	/// returns the text of that one read so the caller can check the request line. Content-Length
	/// uses body.Length, which equals the byte count because ASCII encodes each character as one
	/// byte.
	/// </summary>
	static async Task<string> Answer(TcpListener server, string body)
	{
		using (TcpClient client = await server.AcceptTcpClientAsync())
		{
			NetworkStream stream = client.GetStream();
			byte[] buffer = new byte[4096];
			int n = await stream.ReadAsync(buffer, 0, buffer.Length);
			byte[] reply = Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Length: " + body.Length + "\r\nConnection: close\r\n\r\n" + body);
			await stream.WriteAsync(reply, 0, reply.Length);
			return Encoding.ASCII.GetString(buffer, 0, n);
		}
	}

	[Fact]
	public void FadeWaitsOnBlackWhileADialogOrMessageIsShowing()
	{
		Play.Boot();
		Play.Load(Scenes.GameResults);
		// A dialog and a message are both opened over the results scene. Ten seconds is longer
		// than the 8 s the results need to return on their own, yet the scene stays and the fader
		// holds black.
		Dialog2Buttons.ShowDialog(new DialogRequest { Titel = "Invitation" });
		Message.ShowMessage(new MessageRequest { Titel = "Energy" });
		Play.Wait(10f);
		Assert.Equal(Scenes.GameResults, Application.loadedLevel);
		Assert.Equal(Color.black, Play.Get<Image>("Fader").color);
		// Closing the message alone is not enough; the fade goes on only once the dialog also
		// closes, and the main menu follows within 0.1 s.
		Play.Click("Message/message/body/ok");
		Play.Wait(1f);
		Assert.Equal(Scenes.GameResults, Application.loadedLevel);
		Play.Click(Dialog + "no");
		Assert.True(Play.Until(() => Application.loadedLevel == Scenes.MainMenu, 0.1f));
		Play.Clean();
	}

	[Fact]
	public void DialogsQueueInOrderAndAnswerTheirOwnCallbacks()
	{
		Play.Boot();
		List<string> said = new List<string>();
		// A's confirm callback queues D behind B and C, which are already queued, so the titles
		// run A, B, C, D.
		Dialog2Buttons.ShowDialog(new DialogRequest { Titel = "A", OnConfirm = () =>
			Dialog2Buttons.ShowDialog(new DialogRequest { Titel = "D", OnConfirm = () => said.Add("D yes") }) });
		// Each request captures its own t, so B and C report their own buttons.
		foreach (string t in new[] { "B", "C" })
			Dialog2Buttons.ShowDialog(new DialogRequest { Titel = t, OnConfirm = () => said.Add(t + " yes"), OnDeclime = () => said.Add(t + " no") });
		Text titel = Play.Get<Text>(Dialog + "titel");
		Assert.Equal("A", titel.text);
		// The same title Text is updated at once on each click, with no wait in between.
		Play.Click(Dialog + "yes");
		Assert.Equal("B", titel.text);
		Play.Click(Dialog + "no");
		Assert.Equal("C", titel.text);
		Play.Click(Dialog + "yes");
		Assert.Equal("D", titel.text);
		Play.Click(Dialog + "yes");
		// A records nothing, so the list holds B's decline and then C's and D's confirms, in
		// order.
		Assert.Equal(new[] { "B no", "C yes", "D yes" }, said);
		// Once the queue is empty the flag clears and the dialog object is removed.
		Assert.False(Dialog2Buttons.isShowing);
		Assert.Null(Play.Find("Dialog2Buttons/dialog_2_buttons"));
		// A message confirmed while another waits answers its own callback.
		foreach (string t in new[] { "E", "F" })
			Message.ShowMessage(new MessageRequest { Titel = t, OnConfirm = () => said.Add(t + " ok") });
		// Only the first message is answered, so the last entry has to be E's.
		Play.Click("Message/message/body/ok");
		Assert.Equal("E ok", said[said.Count - 1]);
		Play.Clean();
	}
}
