using System.Collections.Generic;
using System.Linq;
using Soomla.Store;
using UnityEngine;
using Xunit;

/// <summary>
/// Matches, the in-game menu, the tutorial and the touch controls, played from the start with
/// touches on the 1280 x 720 screen (joystick centre 208,180; bomb button 1072,180).
/// </summary>
public class GameplayTests
{
	/// <summary>
	/// Elsewhere is a point away from both controls. Tapping it moves the tutorial on, and the
	/// swipe check starts there.
	/// </summary>
	static readonly Vector2 Stick = new Vector2(208, 180), Fire = new Vector2(1072, 180), Elsewhere = new Vector2(640, 600);
	/// <summary>
	/// The prefix of the two-button dialog's body, whose children "text", "titel", "yes" and "no"
	/// the tests read and press.
	/// </summary>
	const string Dialog = "Dialog2Buttons/dialog_2_buttons/body/";

	/// <summary>
	/// Each Host.Step is one simulated frame of 1/60 s, so Steps(3) moves game time on by 0.05 s.
	/// </summary>
	static void Steps(int n) { for (int i = 0; i < n; i++) Host.Step(); }

	static void Boot()
	{
		// The seed is set after Play.Boot, so the generator is replaced with seed 7 before the
		// first menu click.
		Play.Boot();
		// The matches below were looked at with this seed at the main menu.
		UnityEngine.Random.seed = 7;
	}

	static void Press(string path)
	{
		// Keeps retrying the click for up to 5 s of game time, then steps one more frame so the
		// click's effects land before the caller asserts.
		Assert.True(Play.Until(() => Commands.Click(path), 5f), "cannot click " + path);
		Host.Step();
	}

	static void Tap(Vector2 at)
	{
		// The finger is down for one frame, then released, and three frames follow so the release
		// can be acted on.
		Input.TouchDown(at);
		Host.Step();
		Input.TouchUp();
		Steps(3);
	}

	/// <summary>Finger down on the joystick and pushed toward dir (x right, z up).</summary>
	static void Push(Vector3 dir)
	{
		// The first frame puts the finger on the stick centre and the second drags it 40 px. The
		// direction's x maps to screen x and its z to screen y, so Vector3.forward moves the
		// finger to (208, 220).
		Input.TouchDown(Stick);
		Host.Step();
		Input.TouchMove(Stick + new Vector2(dir.x, dir.z) * 40f);
		Host.Step();
	}

	static void Lift() { Input.TouchUp(); Steps(2); }

	/// <summary>
	/// The store balance that the tests expect to drop by one for each match start or retry.
	/// </summary>
	static int Energy() { return StoreInventory.GetItemBalance("one_energy_pack"); }

	static GameObject[] Tagged(string tag) { return GameObject.FindGameObjectsWithTag(tag); }

	/// <summary>Main menu, Play, single player, the bots choice (0: 3, 1: 5, 2: 8 players), Start.</summary>
	static GameObject StartSingle(int choice)
	{
		Press("main_menu/main/button");
		Press("game_menu/mask/buttons/sub_0/button");
		// The first bots choice showing as pressed means the menu is up, so the test waits for
		// that before picking its own choice.
		Animator three = Play.Get<Animator>("singleplayer_menu/mask/buttons/sub_0/button");
		Assert.True(Play.Until(() => three.GetBool("Pressed"), 3f));
		Press("singleplayer_menu/mask/buttons/sub_" + choice + "/button");
		Press("singleplayer_menu/main/button");
		// Level 3 is the match scene; the wait ends once it holds exactly one player.
		Assert.True(Play.Until(() => Application.loadedLevel == 3 && Tagged(Tags.player).Length == 1, 5f));
		return Tagged(Tags.player)[0];
	}

	/// <summary>The tutorial's walled field (x -4..4, z -3..3, a box at 2,-2) with the guide switched off.</summary>
	static GameObject Field()
	{
		Boot();
		// Level 2 is the tutorial scene. Its guide is switched off and one frame is stepped, so
		// each test drives the player directly.
		Play.Load(2);
		Play.Find("tutorial").SetActive(false);
		Host.Step();
		return Tagged(Tags.player)[0];
	}

	/// <summary>
	/// A cell counts as free when it lies within x -8..8 and z -5..5 and no box rounds to the same
	/// x and z. It is used to pick a walkable first step.
	/// </summary>
	static bool Free(Vector3 cell)
	{
		return Mathf.Abs(cell.x) <= 8 && Mathf.Abs(cell.z) <= 5 && !Tagged("DestructibleBox").Concat(Tagged("UndestructibleBox"))
			.Any(b => Mathf.RoundToInt(b.transform.position.x) == Mathf.RoundToInt(cell.x) && Mathf.RoundToInt(b.transform.position.z) == Mathf.RoundToInt(cell.z));
	}

	[Fact]
	public void Singleplayer_StartSpawnCountdownMoveBombAndLose()
	{
		Boot();
		int energy = Energy();
		GameObject player = StartSingle(1);
		Assert.Equal(energy - 1, Energy());
		// Choice 1 means five players, so four bots.
		Assert.Equal(4, Tagged("Bot").Length);
		Assert.NotEmpty(Tagged("UndestructibleBox"));
		Assert.NotEmpty(Tagged("DestructibleBox"));

		PlayerMovement move = player.GetComponent<PlayerMovement>();
		// During the countdown the player can't move: movement is still off at 4.5 s and must come
		// on within the next second.
		Play.Wait(4.5f);
		Assert.False(move.enabled);
		Assert.True(Play.Until(() => move.enabled, 1f));

		Vector3 start = player.transform.position;
		// The first of the four neighbouring cells that is free.
		Vector3 dir = new[] { Vector3.right, Vector3.left, Vector3.forward, Vector3.back }.First(d => Free(start + d));
		Push(dir);
		Play.Wait(0.4f);
		Lift();
		// The player must have moved more than half a cell along the chosen direction.
		Assert.True(Vector3.Dot(player.transform.position - start, dir) > 0.5f);

		Tap(Fire);
		Vector3 cell = player.transform.position;
		// Bombs sit on whole cells at y 0, so the expected bomb position is the player's position
		// rounded.
		cell = new Vector3(Mathf.Round(cell.x), 0f, Mathf.Round(cell.z));
		Assert.Single(player.GetComponent<BombPoolerScript>().pooledObjects, b => b.activeSelf && b.transform.position == cell);
		Assert.Equal(1, GameResults.placedBombs);

		// Standing on it: the own bomb kills, the match is lost, the end dialog offers Retry or Quit.
		Assert.True(Play.Until(() => GameResults.ownKill == 1, 3.5f));
		Assert.True(Play.Until(() => Dialog2Buttons.isShowing, 4f));
		Assert.StartsWith("Game Over!", Play.Get<UnityEngine.UI.Text>(Dialog + "text").text);
		// "no" on the end dialog quits to level 6, the results, and no further energy is spent.
		Press(Dialog + "no");
		Assert.True(Play.Until(() => Application.loadedLevel == 6, 3f));
		Assert.False(GameResults.win);
		Assert.Equal(energy - 1, Energy());
		Play.Clean();
	}

	[Fact]
	public void Singleplayer_LastOneStandingWinsAndRetrySpendsEnergy()
	{
		Boot();
		GameObject player = StartSingle(0);
		GameObject[] bots = Tagged("Bot");
		Assert.Equal(2, bots.Length);
		PlayerAction action = player.GetComponent<PlayerAction>();
		// A range 2 bomb three cells left of the bot at (7,0,4): its scan marks the cross two cells
		// each way, so the bot's own cell stays safe.
		action.CollectPowerUp(PowerUps.range);
		// The bomb's cross reaches (6,0,4) but stops one cell short of the bot at (7,0,4), which
		// the scan below must show.
		action.PlaceBomb(new Vector3(4, 0, 4), 0f);
		Play.Wait(0.6f);
		// The bot's environment scan after 0.6 s; unset node slots are null and are skipped.
		EnviNode[] scanned = bots.Single(b => b.transform.position == new Vector3(7, 0, 4)).GetComponent<EnviAgent>().nodes.Where(n => n != null).ToArray();
		Assert.True(scanned.Single(n => n.position == new Vector3(6, 0, 4)).dangerous);
		Assert.False(scanned.Single(n => n.position == new Vector3(7, 0, 4)).dangerous);
		// Waits for the countdown to end, when the player's bomb action is enabled.
		Assert.True(Play.Until(() => player.GetComponent<PlayerAction>().enabled, 6f));
		foreach (GameObject bot in bots)
		{
			Vector3 p = bot.transform.position;
			// Bombs are dropped on each bot's rounded cell with a second argument of action.time -
			// 0.05, and the test expects them to go off within a second.
			action.PlaceBomb(new Vector3(Mathf.Round(p.x), 0f, Mathf.Round(p.z)), action.time - 0.05f);
		}
		Assert.True(Play.Until(() => GameResults.win, 1f));
		Assert.Equal(2, GameResults.kills);
		Assert.True(Play.Get<Animator>("game_controller").GetBool("Win"));

		Assert.True(Play.Until(() => Dialog2Buttons.isShowing, 6f));
		int energy = Energy();
		// Retry ("yes") spends one more energy straight away.
		Press(Dialog + "yes");
		Assert.Equal(energy - 1, Energy());
		// Retrying builds a new player object in a fresh level 3 match, with the kill count reset.
		Assert.True(Play.Until(() => Tagged(Tags.player).Length == 1 && Tagged(Tags.player)[0] != player, 3f));
		Assert.Equal(3, Application.loadedLevel);
		Assert.Equal(2, Tagged("Bot").Length);
		Assert.Equal(0, GameResults.kills);
		Play.Clean();
	}

	[Fact]
	public void Bots_FleeCollectAndBombUntilTheMatchEnds()
	{
		Boot();
		GameObject player = StartSingle(2);
		GameObject[] bots = Tagged("Bot");
		Assert.Equal(7, bots.Length);
		int boxes = Tagged("DestructibleBox").Length, left = boxes;
		// Maps each active bomb to the bot that laid it. When the bomb turns inactive, the bot's
		// distance from it decides the count. For a bomb at (2,0,3) with range 2, a bot at (2,0,5)
		// has dx 0 and dz 2, so it is caught; a bot at (3,0,5) has fled.
		var live = new Dictionary<GameObject, GameObject>();
		int fled = 0, caught = 0;
		bool collected = false;
		// The player stands still; the bots play until the match ends.
		Assert.True(Play.Until(() =>
		{
			// Leaving the match scene ends the wait.
			if (Application.loadedLevel != 3) return true;
			left = Tagged("DestructibleBox").Length;
			foreach (GameObject bot in bots)
			{
				BotAgent agent = bot.GetComponent<BotAgent>();
				// Any bot stat above these starting values counts as a picked-up power-up.
				collected |= agent.slots > 1 || agent.range > 1 || agent.time < 3f || bot.GetComponent<NaviAgent>().moveSpeed > 3.5f;
				foreach (GameObject bomb in bot.GetComponent<BombPoolerScript>().pooledObjects)
				{
					if (bomb.activeSelf) live[bomb] = bot;
					else if (live.Remove(bomb))
					{
						Vector3 b = bomb.transform.position, o = bot.transform.position;
						int r = bomb.GetComponent<BombScript>().range, dx = Mathf.Abs(Mathf.RoundToInt(o.x - b.x)), dz = Mathf.Abs(Mathf.RoundToInt(o.z - b.z));
						if (dx == 0 && dz <= r || dz == 0 && dx <= r) caught++; else fled++;
					}
				}
			}
			return false;
		}, 120f), "the match did not end");
		Assert.Equal(6, Application.loadedLevel);
		Assert.False(GameResults.win);
		Assert.True(left < boxes);
		// The player never lays a bomb, and the match is still expected to end lost with one own
		// kill.
		Assert.Equal(1, GameResults.ownKill);
		Assert.Equal(0, GameResults.placedBombs);
		// At least six bombs fled, and at most one bot caught for every five that fled.
		Assert.True(fled > 5 && caught * 5 <= fled, fled + " bombs fled, " + caught + " not");
		Assert.True(collected);
		Play.Clean();
	}

	[Fact]
	public void IngameMenu_PausesResumesSwitchesAndQuits()
	{
		Boot();
		GameObject player = StartSingle(0);
		Assert.True(Play.Until(() => player.GetComponent<PlayerAction>().enabled, 6f));
		Tap(Fire);
		GameObject bomb = player.GetComponent<BombPoolerScript>().pooledObjects.Single(b => b.activeSelf);
		GameObject[] bots = Tagged("Bot");
		Play.Wait(1f);

		// The stick is held into the pause.
		Vector3 start = player.transform.position;
		// The stick stays held while Escape is pressed and released in the same frame, before two
		// frames are stepped.
		Push(new[] { Vector3.right, Vector3.left, Vector3.forward, Vector3.back }.First(d => Free(start + d)));
		Input.KeyDown(KeyCode.Escape);
		Input.KeyUp(KeyCode.Escape);
		Steps(2);
		Animator menu = Play.Get<Animator>("ingame_menu");
		Assert.True(menu.GetBool("Show"));
		Vector3[] at = bots.Select(b => b.transform.position).ToArray();
		Vector3 here = player.transform.position;
		// During 4 s of pause the bomb must not go off, and neither the player nor any bot may
		// move.
		Play.Wait(4f);
		Lift();
		Assert.True(bomb.activeSelf);
		Assert.Equal(here, player.transform.position);
		Assert.Equal(at, bots.Select(b => b.transform.position));

		string path = "ingame_menu/menu/buttons/sub_";
		// The three buttons turn sound, music and vibration off; pressing music again turns it
		// back on.
		Press(path + "0/button");
		Press(path + "1/button");
		Press(path + "2/button");
		Assert.False(Options.sound || Options.music || Options.vibration);
		Assert.Equal("audio_off", Play.Get<UnityEngine.UI.Image>(path + "0/button").sprite.name);
		Press(path + "1/button");
		Assert.True(Options.music);
		Assert.Equal("music_on", Play.Get<UnityEngine.UI.Image>(path + "1/button").sprite.name);

		Input.KeyDown(KeyCode.Escape);
		Input.KeyUp(KeyCode.Escape);
		Steps(2);
		Assert.False(menu.GetBool("Show"));
		// After resuming, the bomb laid before the pause goes off within 2.2 s.
		Assert.True(Play.Until(() => !bomb.activeSelf, 2.2f));

		Press("ingame_menu/menu/quit");
		// The quit button opens the same two-button dialog, titled "Quit Game"; "yes" ends in the
		// results scene.
		Assert.Equal("Quit Game", Play.Get<UnityEngine.UI.Text>(Dialog + "titel").text);
		Press(Dialog + "yes");
		Assert.True(Play.Until(() => Application.loadedLevel == 6, 3f));
		Play.Clean();
	}

	[Fact]
	public void Tutorial_EveryStepInOrderThenResults()
	{
		Boot();
		Press("main_menu/main/button");
		Press("game_menu/main/button");
		Assert.True(Play.Until(() => Application.loadedLevel == 2 && Play.Find("tutorial") != null, 5f));
		Transform bubbles = Play.Find("tutorial/bubbles").transform;
		Animator guide = Play.Get<Animator>("tutorial");
		MarkedPoint[] points = Play.Get<TutorialManager>("tutorial").markedPoints;
		GameObject player = Tagged(Tags.player)[0];
		var shown = new List<int>();
		var marked = new List<int>();
		bool held = false;
		// Up to 3000 frames (50 s of game time) while the tutorial scene stays loaded; each pass
		// steps at least one frame.
		for (int f = 0; f < 3000 && Application.loadedLevel == 2; f++)
		{
			// Each new bubble is looked at for a frame before the next tap.
			int bubble = Enumerable.Range(0, bubbles.childCount).FirstOrDefault(i => bubbles.GetChild(i).gameObject.activeSelf, -1);
			if (bubble >= 0 && (shown.Count == 0 || shown.Last() != bubble)) { shown.Add(bubble); Host.Step(); continue; }
			// While a marked point is active, the stick is pushed along the axis of the larger
			// offset. For example, d = (3,0,-1) pushes right.
			int point = System.Array.FindIndex(points, m => m.gameObject.activeSelf);
			if (point >= 0)
			{
				if (!marked.Contains(point)) marked.Add(point);
				Vector3 d = points[point].transform.position - player.transform.position;
				Vector3 dir = Mathf.Abs(d.x) > Mathf.Abs(d.z) ? new Vector3(Mathf.Sign(d.x), 0, 0) : new Vector3(0, 0, Mathf.Sign(d.z));
				// The finger goes down on the first such frame, and on later frames it is dragged
				// toward the point.
				if (!held) Input.TouchDown(Stick);
				else Input.TouchMove(Stick + new Vector2(dir.x, dir.z) * 40f);
				held = true;
				Host.Step();
			}
			else if (held) { Lift(); held = false; }
			else if (guide.GetBool("PlaceBomb")) Tap(Fire);
			else if (guide.GetBool("Show")) Tap(Elsewhere);
			else Host.Step();
		}
		Assert.Equal(6, Application.loadedLevel);
		// Bubbles 0 to 18 and then 20, in that order; bubble 19 is not expected among the recorded
		// ones.
		Assert.Equal(Enumerable.Range(0, 19).Append(20), shown);
		// All seven marked points are expected to come up, in order.
		Assert.Equal(Enumerable.Range(0, 7), marked);
		Assert.Equal(1, GameResults.placedBombs);
		Assert.Equal(1, GameResults.destroyedBoxes);
		Assert.Equal(1, GameResults.collectedItems);
		Play.Clean();
	}

	[Fact]
	public void TouchControls_WriteCustomInputAndHideForAJoystick()
	{
		GameObject player = Field();
		Push(Vector3.right);
		// A full push right reads Horizontal 1 and Vertical 0.
		Assert.Equal(1f, CustomInput.GetAxis("Horizontal"));
		Assert.Equal(0f, CustomInput.GetAxis("Vertical"));
		Input.TouchMove(Stick + new Vector2(5f, 40f));
		Host.Step();
		Assert.Equal(0f, CustomInput.GetAxis("Horizontal"));
		// For the drag (5, 40), Vertical reads the y share of the unit direction, 40 / √(5² + 40²)
		// ≈ 0.992, while the small x share reads 0.
		Assert.Equal(0.992f, CustomInput.GetAxis("Vertical"), 3);
		Input.TouchMove(Stick + new Vector2(0f, -10f));
		Host.Step();
		// A 10 px pull down reads 0.
		Assert.Equal(0f, CustomInput.GetAxis("Vertical"));
		Input.TouchMove(Stick + new Vector2(-40f, 0f));
		Host.Step();
		Lift();
		Assert.Equal(0f, CustomInput.GetAxis("Horizontal"));

		// Turning left under the top wall, the dude slides on along its blocks.
		player.GetComponent<PlayerMovement>().enabled = true;
		// Starting at (3,0,2) under the top wall, the test turns left after 0.2 s and expects the
		// player to end left of x 1.
		player.transform.position = new Vector3(3, 0, 2);
		Push(Vector3.forward);
		Play.Wait(0.2f);
		Input.TouchMove(Stick + new Vector2(-40f, 0f));
		Play.Wait(0.8f);
		Lift();
		Assert.True(player.transform.position.x < 1f, "held at " + player.transform.position);

		Swipe swipe = new GameObject("swipe").AddComponent<Swipe>();
		swipe.xAxisName = "SwipeX";
		swipe.yAxisName = "SwipeY";
		swipe.minDistance = 20f;
		Input.TouchDown(Elsewhere);
		Host.Step();
		Input.TouchMove(Elsewhere + new Vector2(120f, 10f));
		Host.Step();
		// The 120 px move past minDistance 20 reads as 120; the 10 px y move reads 0.
		Assert.Equal(120f, CustomInput.GetAxis("SwipeX"));
		Assert.Equal(0f, CustomInput.GetAxis("SwipeY"));
		Host.Step();
		// A swipe value lasts only one frame.
		Assert.Equal(0f, CustomInput.GetAxis("SwipeX"));
		Lift();

		// A connected joystick: the touch controls hide and the device is read instead.
		Input.SetJoystickNames("Gamepad");
		Play.Load(2);
		Host.Step();
		// With a joystick name set, reloading the tutorial removes both touch controls.
		Assert.Null(Play.Find("touch_camera/joystick"));
		Assert.Null(Play.Find("touch_camera/bomb_button"));
		Input.SetAxis("Vertical", -1f);
		Assert.Equal(-1f, CustomInput.GetAxis("Vertical"));
		Input.SetButton("PlaceBomb", true);
		Host.Step();
		Input.SetButton("PlaceBomb", false);
		Host.Step();
		// Once the device button is released, GetButtonUp is true on the next frame only.
		Assert.True(CustomInput.GetButtonUp("PlaceBomb"));
		Host.Step();
		Assert.False(CustomInput.GetButtonUp("PlaceBomb"));
		Play.Clean();
	}

	/// <summary>
	/// Notes the frame numbers at which FixedUpdate and LateUpdate each see the bomb button's
	/// release.
	/// </summary>
	class UpProbe : MonoBehaviour
	{
		public List<int> early = new List<int>(), late = new List<int>();
		void FixedUpdate() { if (CustomInput.GetButtonUp("PlaceBomb")) early.Add(Time.frameCount); }
		void LateUpdate() { if (CustomInput.GetButtonUp("PlaceBomb")) late.Add(Time.frameCount); }
	}

	[Fact]
	public void TouchButton_ReleaseIsSeenOnceByEveryReader()
	{
		GameObject player = Field();
		player.GetComponent<PlayerAction>().enabled = true;
		UpProbe probe = new GameObject("probe").AddComponent<UpProbe>();
		Input.TouchDown(Fire);
		Steps(10);
		Input.TouchUp();
		Steps(10);
		// A single release must be seen exactly once by both readers, on the same frame, and lay
		// one bomb.
		Assert.Single(probe.early);
		Assert.Equal(probe.early, probe.late);
		Assert.Single(player.GetComponent<BombPoolerScript>().pooledObjects, b => b.activeSelf);
		Assert.Equal(1, GameResults.placedBombs);
	}

	[Fact]
	public void Blast_ReachesRangeStopsAtBoxesAndWallsAndChains()
	{
		GameObject player = Field();
		PlayerAction action = player.GetComponent<PlayerAction>();
		// With health 2 the player survives one hit, so the later check for health 1 shows the two
		// blasts hit only once.
		player.GetComponent<PlayerHealthScript>().health = 2f;
		action.time = 60f;
		action.range = 5;
		// Range 5 from (0,0,-2) reaches the range 1 bomb at (0,0,1), three cells up, and the test
		// expects that bomb to go off one frame later.
		BombScript first = action.PlaceBomb(new Vector3(0, 0, -2), 59.9f);
		action.range = 1;
		BombScript chained = action.PlaceBomb(new Vector3(0, 0, 1), 0f);
		// (3,0,-2) lies beyond the box at (2,-2); (-5,0,-2) lies past the wall at x -4; (-2,0,1)
		// lies two cells from the chained bomb, outside its range 1.
		BombScript[] spared = {
			action.PlaceBomb(new Vector3(3, 0, -2), 0f),   // behind the box
			action.PlaceBomb(new Vector3(-5, 0, -2), 0f),  // behind the wall
			action.PlaceBomb(new Vector3(-2, 0, 1), 0f) }; // beyond the chained bomb's range 1
		GameObject box = Tagged("DestructibleBox").Single();
		Assert.True(Play.Until(() => !first.gameObject.activeSelf, 0.5f));
		Host.Step();
		Assert.False(chained.gameObject.activeSelf);
		Assert.All(spared, b => Assert.True(b.gameObject.activeSelf));
		Assert.False(box.activeSelf);
		PowerUp drop = Tagged("PowerUp").Single().GetComponent<PowerUp>();
		// The destroyed box drops a range power-up on its own cell.
		Assert.Equal(PowerUps.range, drop.type);
		Assert.Equal(box.transform.position, drop.transform.position);
		// The player at 0,0 stands in both blasts and is hit once.
		Assert.Equal(1f, player.GetComponent<PlayerHealthScript>().health);
		Assert.Equal(1, GameResults.ownHit);
		Assert.Equal(1, GameResults.destroyedBoxes);
		Assert.Equal(1, GameResults.destroyedBombs);
		Play.Clean();
	}

	/// <summary>How far the dude gets in half a second walking right from a standstill at (-3,0,0), facing up; then back to 0,0.</summary>
	static float Walk(GameObject player)
	{
		// Each walk starts from a standstill at (-3,0,0) facing up, so two walks can be compared.
		player.transform.position = new Vector3(-3, 0, 0);
		player.transform.rotation = Quaternion.identity;
		Push(Vector3.right);
		Play.Wait(0.5f);
		Lift();
		float walked = player.transform.position.x + 3f;
		player.transform.position = Vector3.zero;
		return walked;
	}

	[Fact]
	public void PowerUps_RaiseSlotsRangeSpeedAndShortenTheFuse()
	{
		GameObject player = Field();
		PlayerAction action = player.GetComponent<PlayerAction>();
		action.enabled = true;
		player.GetComponent<PlayerMovement>().enabled = true;
		float before = Walk(player);
		PowerUpPoolerScript pool = PowerUpPoolerScript.current;
		// One slot, one range and one speed item, then five time items, each placed on the player
		// and expected to be collected within two frames; eight in all.
		GameObject[] items = { pool.GetPooledSlot(), pool.GetPooledRange(), pool.GetPooledSpeed() };
		foreach (GameObject item in items.Concat(Enumerable.Range(0, 5).Select(i => pool.GetPooledTime())))
		{
			item.transform.position = Vector3.zero;
			item.SetActive(true);
			Steps(2);
			Assert.False(item.activeSelf);
		}
		Assert.Equal(8, GameResults.collectedItems);
		Assert.True(Walk(player) > before * 1.2f, "no faster than " + before);

		Tap(Fire);
		// The tile is taken: a second press lays nothing and counts nothing.
		Tap(Fire);
		Assert.Equal(1, GameResults.placedBombs);
		BombScript bomb = player.GetComponent<BombPoolerScript>().pooledObjects.Single(b => b.activeSelf).GetComponent<BombScript>();
		// One range item raised the range from 1 to 2.
		Assert.Equal(2, bomb.range);
		player.transform.position = new Vector3(0, 0, 2);
		Tap(Fire);
		player.transform.position = new Vector3(-2, 0, 2);
		Tap(Fire);
		// Three taps on three cells, but only two bombs are active, which matches one extra slot.
		Assert.Equal(2, player.GetComponent<BombPoolerScript>().pooledObjects.Count(b => b.activeSelf));
		Play.Wait(0.75f);
		// The five time items shortened the fuse: the first bomb is still there 0.75 s after the
		// last tap and gone within the next 0.2 s.
		Assert.True(bomb.gameObject.activeSelf);
		Assert.True(Play.Until(() => !bomb.gameObject.activeSelf, 0.2f));
		Play.Clean();
	}

	[Fact]
	public void OpenList_KeepsTheCheapestNodeFirstAsCostsChange()
	{
		Node[] nodes = { new Node(null, 0), new Node(null, int.MaxValue), new Node(null, int.MaxValue), new Node(null, int.MaxValue) };
		SortedList open = new SortedList();
		open.SortedInsert(nodes[0]);
		// The first node is placed with SortedInsert and the rest are appended with FastAdd, all
		// of them at int.MaxValue cost.
		foreach (Node n in nodes.Skip(1)) open.FastAdd(n);
		nodes[2].costs = 5;
		nodes[3].costs = 3;
		// After costs change, the list is still expected to give the cheapest node at index 0 when
		// read.
		Assert.Same(nodes[0], open[0]);
		open.Remove(nodes[0]);
		Assert.Same(nodes[3], open[0]);
		nodes[2].costs = 1;
		Assert.Same(nodes[2], open[0]);
		// A change to a node already removed must not bring it back; the rest read in cost order
		// 1, 3, int.MaxValue.
		nodes[0].costs = -1;
		Assert.Equal(3, open.Count);
		Assert.Equal(new[] { nodes[2], nodes[3], nodes[1] }, Enumerable.Range(0, 3).Select(i => open[i]));
	}
}
