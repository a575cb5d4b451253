/*
 * Runs the game end to end against a second player that lives in the test process as a Copy, which
 * talks to the game over the relay through its own RealTimeClient. Each test boots a fresh game
 * with Play.Boot and opens a Copy in a using block so its client is closed at the end. It then
 * steers the game by clicking scene paths while Until pumps the Copy's client between frames, and
 * finishes with Play.Clean. Messages in both directions are BinaryFormatter-serialised
 * BaseTransport objects. The Copy keeps every one it receives in got, and tests read the newest of
 * a type with Last. Helpers build a fixed map on a 17-column grid of 187 cells and find objects by
 * tag and position.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using System.Threading;
using GooglePlayGames.BasicApi.Multiplayer;
using Soomla.Store;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MultiplayerTests
{
	/// <summary>The second copy of the game, played by the test through the relay.</summary>
	class Copy : RealTimeMultiplayerListener, IDisposable
	{
		/// <summary>
		/// The Copy's own relay connection; its listener callbacks only run when Pump is called,
		/// which Until does.
		/// </summary>
		public readonly RealTimeClient client;
		readonly string name;
		/// <summary>
		/// Null until OnRoomConnected reports; tests reset it to null before waiting for the
		/// outcome of a new room.
		/// </summary>
		public bool? room;
		/// <summary>
		/// Participant ids reported as disconnected, accumulated across every room this copy joins.
		/// </summary>
		public readonly List<string> gone = new List<string>();
		/// <summary>
		/// Holds only the latest invitation; a new one overwrites it, so tests null it before
		/// waiting for the next.
		/// </summary>
		public Invitation invitation;
		/// <summary>
		/// Every received message in arrival order; it is never trimmed here, so tests clear it
		/// when they need Last to see only new traffic.
		/// </summary>
		public readonly List<BaseTransport> got = new List<BaseTransport>();

		public Copy(string id, string name)
		{
			this.name = name;
			client = new RealTimeClient(id, name);
			client.OnInvitation = i => invitation = i;
			client.Connect();
		}

		public void Send(BaseTransport data, bool reliable = true)
		{
			// Uses the same BinaryFormatter encoding that OnRealTimeMessageReceived decodes on
			// this side; tests pass reliable false for poses and pings.
			MemoryStream stream = new MemoryStream();
			new BinaryFormatter().Serialize(stream, data);
			client.SendMessageToAll(reliable, stream.ToArray());
		}

		/// <summary>
		/// Null when no message of type T has arrived yet; older messages stay in got, so this
		/// returns the newest one, not the first.
		/// </summary>
		public T Last<T>() where T : BaseTransport { return got.OfType<T>().LastOrDefault(); }

		/// <summary>
		/// Announcing its name on connect is what the game's lobby shows; QuickGame waits for both
		/// this name and the game's own GPName reply.
		/// </summary>
		public void OnRoomConnected(bool success) { room = success; if (success) Send(new GPName { name = name }); }
		public void OnLeftRoom() { }
		public void OnPeersConnected(string[] ids) { }
		public void OnPeersDisconnected(string[] ids) { gone.AddRange(ids); }
		public void OnRealTimeMessageReceived(bool reliable, string sender, byte[] data)
		{
			// The cast throws if a payload is not a serialised BaseTransport.
			got.Add((BaseTransport)new BinaryFormatter().Deserialize(new MemoryStream(data)));
		}

		public void Dispose() { client.Close(); }
	}

	/// <summary>Plays frames while the relay works in real time, raising the copy's callbacks.</summary>
	static bool Until(Copy copy, Func<bool> condition, float seconds)
	{
		// Each check sleeps 1 ms and pumps the copy's client before testing the condition, so
		// relay callbacks land on the test thread between game frames; without the pump room, gone
		// and got would never change.
		return Play.Until(() => { Thread.Sleep(1); copy.client.Pump(); return condition(); }, seconds);
	}

	static void ToLobby()
	{
		// Main menu, then the multiplayer entry of the game menu; the waits let the menu
		// animations finish before the next click.
		Play.Click("main_menu/main/button");
		Play.Wait(1.5f);
		Play.Click("game_menu/mask/buttons/sub_1/button");
		// Scene 4 is the lobby and match scene used throughout these tests.
		Assert.True(Play.Until(() => Application.loadedLevel == 4, 5f));
		Play.Wait(1f);
	}

	static GameObject Go(string path) { return Play.Find(path); }

	/// <summary>Grid cell of a world position (x - 8, z - 5), as GPGameSetup counts them.</summary>
	static int Cell(float x, float z) { return (int)x + 8 + ((int)z + 5) * 17; }

	/// <summary>
	/// The test copy's map (map 1: walls only): a box with a range power-up at (5,0,0), a speed
	/// power-up at (-5,0,0), an extra slot at (1,0,0); Ann spawns at (7,0,0), the other at (-7,0,0).
	/// </summary>
	static GPGameSetup AnnSetup()
	{
		// Cell maps (x, z) to x + 8 + (z + 5) * 17, so 187 cells are 17 columns by 11 rows:
		// Cell(5,0) = 13 + 85 = 98, Cell(-5,0) = 3 + 85 = 88, Cell(1,0) = 9 + 85 = 94.
		GPGameSetup setup = new GPGameSetup { mapId = 1, spawnedBoxes = new bool[187], spawnedPowerUp = new PowerUps?[187],
			spawnedPlayer = new List<GPVector3> { new GPVector3(new Vector3(7, 0, 0)), new GPVector3(new Vector3(-7, 0, 0)) } };
		// Only cell 98 gets a box, so the range power-up is hidden in it, while the speed and
		// extra_slot power-ups lie open on the field.
		setup.spawnedBoxes[Cell(5, 0)] = true;
		setup.spawnedPowerUp[Cell(5, 0)] = PowerUps.range;
		setup.spawnedPowerUp[Cell(-5, 0)] = PowerUps.speed;
		setup.spawnedPowerUp[Cell(1, 0)] = PowerUps.extra_slot;
		return setup;
	}

	static GPDudePose Pose(double time, float x, float z)
	{
		// The pose lies on the ground plane (y = 0) with no rotation; the timestamp is on the
		// sender's clock in seconds.
		return new GPDudePose { timestamp = time, pos = new GPVector3(new Vector3(x, 0, z)), rot = new GPQuaternion(Quaternion.identity) };
	}

	static GameObject At(string tag, Vector3 pos)
	{
		// Compares with Unity's Vector3 ==, which allows tiny float differences; returns null when
		// no object with that tag stands there.
		return GameObject.FindGameObjectsWithTag(tag).FirstOrDefault(o => o.transform.position == pos);
	}

	/// <summary>Engine in the lobby's quick game, Ann (the host: "p_Ann" sorts first) joins it and sends her map.</summary>
	static void QuickGame(Copy ann, bool sendSetup = true)
	{
		ToLobby();
		Play.Click("lobby/start_panel/start_panel/quick_game");
		// Ann asks for a quick game with 1 to 7 opponents and variant 0 and listens on her Copy,
		// so the relay pairs her with the game's pending search.
		ann.client.CreateQuickGame(1, 7, 0, ann);
		// Waits both for the game's name to reach Ann and for Ann's name to show in the lobby's
		// first player slot.
		Assert.True(Until(ann, () => ann.Last<GPName>() != null && Play.Get<Text>("lobby/players/player_1/description").text == "Ann", 5f));
		// Without the map the match never starts, which CopiesThatLeaveAreGone and the timeout
		// test rely on.
		if (!sendSetup) return;
		ann.Send(AnnSetup());
		// GameStartet turns true once the game has taken Ann's setup; the extra step lets the
		// spawned objects settle.
		Assert.True(Until(ann, () => Play.Get<GameControllerScript>("game_controller").GameStartet, 5f));
		Host.Step();
	}

	[Fact]
	public void QuickGameIsPlayedWithTheOtherCopy()
	{
		Play.Boot();
		using (Copy ann = new Copy("p_Ann", "Ann"))
		{
			QuickGame(ann);
			// The game's player name is the default that Play.Boot sets.
			Assert.Equal("Tester", ann.Last<GPName>().name);
			Assert.Equal(PowerUps.range, At("DestructibleBox", new Vector3(5, 0, 0)).GetComponent<BoxScript>().powerUpType);
			Assert.Equal(PowerUps.speed, At("PowerUp", new Vector3(-5, 0, 0)).GetComponent<PowerUp>().type);
			Assert.Equal(PowerUps.extra_slot, At("PowerUp", new Vector3(1, 0, 0)).GetComponent<PowerUp>().type);
			GameObject me = Go("dude"), other = Go("network_dude_1");
			// In this setup Ann, the host, takes spawnedPlayer[0] at x 7 and this side takes [1]
			// at x -7.
			Assert.Equal(new Vector3(-7, 0, 0), me.transform.position);
			Assert.Equal(new Vector3(7, 0, 0), other.transform.position);
			Assert.Equal("Ann", Play.Get<Text>("network_dude_1/canvas/background/text").text);
			Assert.True(Play.Get<Animator>("game_controller").GetBool("CountDown"));
			// Movement is only enabled after the countdown animation ends.
			Assert.True(Until(ann, () => me.GetComponent<PlayerMovement>().enabled, 6f));

			// Ann's side: skins, poses, a bomb beside the box and the power-up at (1,0,0).
			ann.Send(new GPSkins { dudeBodySkin = "bomberdude_2", dudeHeadSkin = "bomberdude_hat_1", bombSkin = "bomb_pumpkin" });
			// Two poses 0.5 s apart moving from x 7 to x 6; the remote dude is interpolated, so it
			// must be seen strictly between them.
			ann.Send(Pose(Time.time, 7, 0), false);
			ann.Send(Pose(Time.time + 0.5, 6, 0), false);
			Assert.True(Until(ann, () => other.transform.position.x < 6.95f, 1f));
			Assert.InRange(other.transform.position.x, 6.05f, 6.95f);
			Assert.Equal("bomberdude_2", other.GetComponent<DudeSkins>().bodySkin);
			Assert.True(Go("network_dude_1/cylinder") != null);
			// The bomb at x 6 sits beside the box at x 5; its blast later removes that box and
			// reveals the range power-up.
			ann.Send(new GPPlaceBomb { timestamp = Time.time, pos = new GPVector3(new Vector3(6, 0, 0)) });
			Assert.True(Until(ann, () => At("Bomb", new Vector3(6, 0, 0)) != null, 1f));
			Assert.True(At("Bomb", new Vector3(6, 0, 0)).transform.FindChild("bomb/pumpkin").gameObject.activeSelf);
			ann.Send(new GPCollectPowerUp { powerUp = PowerUps.extra_slot, pos = new GPVector3(new Vector3(1, 0, 0)) });
			Assert.True(Until(ann, () => At("PowerUp", new Vector3(1, 0, 0)) == null, 1f));
			// Collecting extra_slot gives Ann's dude a second bomb slot.
			Assert.Equal(2, other.GetComponent<PlayerAction>().slots);
			Assert.True(Play.Until(() => At("DestructibleBox", new Vector3(5, 0, 0)) == null, 4f));
			Assert.Equal(PowerUps.range, At("PowerUp", new Vector3(5, 0, 0)).GetComponent<PowerUp>().type);

			// This side: its skins and poses went out; walking right takes the speed power-up at (-5,0,0).
			GPSkins skins = ann.Last<GPSkins>();
			// This side's skins went out on connect; with no bomb skin chosen the game sends its
			// default bomb skin name.
			Assert.Equal(new[] { me.GetComponent<DudeSkins>().bodySkin, me.GetComponent<DudeSkins>().headSkin, "bomb_standart_black" }, new[] { skins.dudeBodySkin, skins.dudeHeadSkin, skins.bombSkin });
			Assert.NotNull(ann.Last<GPDudePose>());
			// A touch drag to the right steers this side's dude from x -7 toward the speed
			// power-up at x -5; collecting it is reported to Ann.
			Input.TouchDown(new Vector2(208, 180));
			Play.Wait(0.1f);
			Input.TouchMove(new Vector2(300, 180));
			Assert.True(Until(ann, () => ann.Last<GPCollectPowerUp>() != null, 3f));
			Input.TouchUp();
			Assert.Equal(new Vector3(-5, 0, 0), ann.Last<GPCollectPowerUp>().pos.Vector);
			Assert.Equal(PowerUps.speed, ann.Last<GPCollectPowerUp>().powerUp);

			// This side's bomb finished Ann on her copy: the kill counts here, the last one standing wins.
			ann.Send(new GPDudeDamage { damage = 1, partisipiant = "p_Tester" });
			Assert.True(Until(ann, () => GameResults.win, 1f));
			Assert.Equal(1, GameResults.kills);
			// Scene 6 is reached after the win.
			Assert.True(Play.Until(() => Application.loadedLevel == 6, 10f));
		}
		Play.Clean();
	}

	[Fact]
	public void PlayWithFriendsInvitesTheOtherCopy()
	{
		Play.Boot();
		using (Copy zoe = new Copy("p_Zoe", "Zoe"))
		{
			ToLobby();
			// Zoe declines: the room fails, and back at the start panel her own invitation is shown.
			Play.Click("lobby/start_panel/start_panel/play_with_friends");
			Assert.True(Until(zoe, () => zoe.invitation != null, 5f));
			zoe.client.DeclineInvitation(zoe.invitation.InvitationId);
			Assert.True(Until(zoe, () => Play.Get<Text>("lobby/state_text").text == "Connection Failed", 5f));
			// Now Zoe invites the game: the two-button dialog shows her invitation, and No
			// declines it, so Zoe's room fails too.
			zoe.client.CreateWithInvitationScreen(1, 7, 0, zoe);
			Assert.True(Until(zoe, () => Go(Invitation + "text") != null, 5f));
			Play.Click(Invitation + "no");
			Assert.True(Until(zoe, () => zoe.room == false, 5f));

			zoe.invitation = null;
			Play.Click("lobby/start_panel/start_panel/play_with_friends");
			Assert.True(Until(zoe, () => zoe.invitation != null, 5f));
			Assert.Equal("Tester", zoe.invitation.Inviter.DisplayName);
			zoe.client.AcceptInvitation(zoe.invitation.InvitationId, zoe);
			// Both names fill the lobby before the host starts the match.
			Assert.True(Until(zoe, () => Play.Get<Text>("lobby/players/player_1/description").text == "Zoe", 5f));
			// Right after the lobby fills no setup has been sent yet; it arrives a moment later.
			Assert.Null(zoe.Last<GPGameSetup>());
			// "p_Tester" sorts first: this side hosts, rolls the map and sends it.
			Assert.True(Until(zoe, () => zoe.Last<GPGameSetup>() != null, 5f));
			Assert.True(Play.Get<GameControllerScript>("game_controller").GameStartet);
			GPGameSetup setup = zoe.Last<GPGameSetup>();
			// The boxes in the scene, converted back to cells and sorted, must be exactly the
			// cells the sent setup marks as boxes.
			Assert.Equal(Enumerable.Range(0, 187).Where(i => setup.spawnedBoxes[i]),
				GameObject.FindGameObjectsWithTag("DestructibleBox").Select(b => Cell(b.transform.position.x, b.transform.position.z)).OrderBy(i => i));
			// spawnedPlayer[0] goes to the host in both this test and QuickGame; here this side
			// hosts.
			Assert.Equal(setup.spawnedPlayer[0].Vector, Go("dude").transform.position);
			Assert.Equal(setup.spawnedPlayer[1].Vector, Go("network_dude_1").transform.position);
		}
		Play.Clean();
	}

	/// <summary>
	/// Path prefix of the two-button dialog's body, shared by the invitation and log-in tests.
	/// </summary>
	const string Invitation = "Dialog2Buttons/dialog_2_buttons/body/";

	[Fact]
	public void InvitationFromTheOtherCopyIsDeclinedOrAccepted()
	{
		Play.Boot();
		using (Copy zoe = new Copy("p_Zoe", "Zoe"))
		{
			// Accepted outside the game without energy: the Invitation button offers it, No Thanks declines it.
			StoreInventory.TakeItem("one_energy_pack", 10);
			PlayerPrefs.SetString("reload", DateTime.UtcNow.ToString());
			// Routes the next invitation to the platform's InvitationDelegate with true, the way
			// an invitation accepted outside the game arrives; the usual handler is put back right
			// after.
			RealTimeClient client = GooglePlayGames.PlayGamesPlatform.Instance.RealTime;
			Action<Invitation> deliver = client.OnInvitation;
			client.OnInvitation = i => GooglePlayGames.PlayGamesPlatform.Instance.InvitationDelegate(i, true);
			zoe.client.CreateWithInvitationScreen(1, 7, 0, zoe);
			Assert.True(Until(zoe, () => PlayGameManager.hasAutoAcceptedInvitation, 5f));
			client.OnInvitation = deliver;
			// Reloading the main menu shows the energy dialog first; cancelling it leaves the
			// pending invitation behind the invitations button.
			Play.Load(1);
			Host.Step();
			Play.Click("Dialog3Buttons/dialog_3_buttons/body/cancle");
			Play.Click("game_menu/invitations/button");
			Assert.Equal("Zoe is waiting on you!\n", Play.Get<Text>(Invitation + "text").text);
			Play.Click(Invitation + "no");
			Assert.True(Until(zoe, () => zoe.room == false, 5f));
			Assert.False(PlayGameManager.hasAutoAcceptedInvitation);

			// Reset so the next wait sees the outcome of the new room, not the old false.
			zoe.room = null;
			zoe.client.CreateWithInvitationScreen(1, 7, 0, zoe);
			Assert.True(Until(zoe, () => Go(Invitation + "text") != null, 5f));
			Assert.Equal("Zoe is challenging you!", Play.Get<Text>(Invitation + "text").text);
			Play.Click(Invitation + "no");
			Assert.True(Until(zoe, () => zoe.room == false, 5f));
			Assert.False(PlayGameManager.hasInvitationRequest);
			Assert.Null(Go(Invitation + "text"));

			// Accepted without energy: the energy dialog, then the Invitation button brings the request back.
			zoe.room = null;
			zoe.client.CreateWithInvitationScreen(1, 7, 0, zoe);
			Assert.True(Until(zoe, () => Go(Invitation + "text") != null, 5f));
			// Accepting with no energy opens the energy dialog; decline and the message's OK lead
			// to one energy pack being granted, checked by the balance wait.
			Play.Click(Invitation + "yes");
			Play.Click("Dialog3Buttons/dialog_3_buttons/body/decline");
			Play.Click("Message/message/body/ok");
			Assert.True(Play.Until(() => StoreInventory.GetItemBalance("one_energy_pack") == 1, 1f));
			// The invitations button is still shown, so the request was kept and can be answered
			// again.
			Assert.True(Play.Get<Animator>("game_menu/invitations").GetBool("Show"));
			Play.Click("game_menu/invitations/button");
			Host.Step();
			Assert.Equal("Zoe is challenging you!", Play.Get<Text>(Invitation + "text").text);
			Play.Click(Invitation + "yes");
			// With energy the acceptance goes through; this side hosts, as "p_Tester" sorts before
			// "p_Zoe", and sends the map.
			Assert.True(Until(zoe, () => zoe.Last<GPGameSetup>() != null, 10f));
			Host.Step();
			Assert.Equal(4, Application.loadedLevel);
			Assert.Equal("Zoe", Play.Get<Text>("network_dude_1/canvas/background/text").text);
		}
		Play.Clean();
	}

	[Fact]
	public void CopiesThatLeaveAreGone()
	{
		Play.Boot();
		using (Copy ann = new Copy("p_Ann", "Ann"))
		{
			QuickGame(ann, false);
			// Backing out of the lobby leaves the room, which Ann sees as p_Tester disconnecting.
			Play.Click("lobby/back");
			Assert.True(Until(ann, () => ann.gone.Contains("p_Tester"), 5f));
			Assert.NotNull(Go("lobby/start_panel/start_panel"));

			// Ann leaves the lobby: alone in the room, this side starts no match and can go back.
			ann.got.Clear();
			Play.Click("lobby/start_panel/start_panel/quick_game");
			ann.client.CreateQuickGame(1, 7, 0, ann);
			Assert.True(Until(ann, () => ann.Last<GPName>() != null, 5f));
			// Ann leaves before any map is sent; four seconds later the match has still not
			// started.
			ann.client.LeaveRoom();
			Play.Wait(4f);
			Assert.False(Play.Get<GameControllerScript>("game_controller").GameStartet);
			Play.Click("lobby/back");

			ann.got.Clear();
			Play.Click("lobby/start_panel/start_panel/quick_game");
			ann.client.CreateQuickGame(1, 7, 0, ann);
			Assert.True(Until(ann, () => ann.Last<GPName>() != null, 5f));
			ann.Send(AnnSetup());
			Assert.True(Until(ann, () => Play.Get<GameControllerScript>("game_controller").GameStartet, 5f));
			Play.Wait(1f);
			// Closing Ann's client mid-match drops her from the room; the game takes her dude's
			// health to zero and this side wins.
			ann.client.Close();
			PlayerHealthScript health = Go("network_dude_1").GetComponent<PlayerHealthScript>();
			Assert.True(Until(ann, () => health.health == 0f, 5f));
			Assert.True(Play.Until(() => GameResults.win, 1f));

			// This side leaves the room too: its dude stops sending poses.
			DudeNetworkProxy proxy = Go("dude").GetComponent<DudeNetworkProxy>();
			// Leaving the room afterwards disables this side's network proxy, so no more poses are
			// sent.
			GPMultiplayerListener.LeaveRoom();
			Assert.True(Play.Until(() => !proxy.enabled, 1f));
		}
		Play.Clean();
	}

	[Fact]
	public void QuickGameNobodyJoinsOffersWaitInviteOrMenu()
	{
		Play.Boot();
		// A room found and left before: the next search still times out.
		using (Copy ann = new Copy("p_Ann", "Ann"))
		{
			QuickGame(ann, false);
			Play.Click("lobby/back");
			Assert.True(Until(ann, () => ann.gone.Contains("p_Tester"), 5f));
		}
		// Dismisses the message left open after backing out, before searching again alone.
		Play.Click("Message/message/body/ok");
		Play.Click("lobby/start_panel/start_panel/quick_game");
		const string dialog = "Dialog3Buttons/dialog_3_buttons/body/";
		// No dialog at 59 s but one within the next 2 s, so the search gives up near 60 s.
		Play.Wait(59f);
		Assert.Null(Go(dialog + "text"));
		Assert.True(Play.Until(() => Go(dialog + "text") != null, 2f));
		Assert.Equal("No game found!", Play.Get<Text>(dialog + "text").text);
		// The three buttons, in the order confirm, decline, cancle, read Wait, Invite Friends and
		// Menu.
		Assert.Equal(new[] { "Wait", "Invite Friends", "Menu" }, new[] { "confirm", "decline", "cancle" }.Select(b => Play.Get<Text>(dialog + b + "/text").text));
		Play.Click(dialog + "cancle");
		Assert.True(Play.Until(() => Application.loadedLevel == 1, 5f));
		Play.Clean();
	}

	[Fact]
	public void MultiplayerAsksToLogIn()
	{
		Play.Boot();
		// Activating the platform here leaves the player logged out, so the multiplayer entry asks
		// to log in instead of opening the lobby.
		GooglePlayGames.PlayGamesPlatform.Activate();
		Play.Click("main_menu/main/button");
		Play.Wait(1.5f);
		Play.Click("game_menu/mask/buttons/sub_1/button");
		Play.Wait(1f);
		Assert.Equal(1, Application.loadedLevel);
		Assert.Equal("You need to be logged in to play the multiplayer!", Play.Get<Text>(Invitation + "text").text);
		// Yes logs in; the same menu entry then reaches the lobby.
		Play.Click(Invitation + "yes");
		Assert.True(Social.localUser.authenticated);
		Play.Click("game_menu/mask/buttons/sub_1/button");
		Assert.True(Play.Until(() => Application.loadedLevel == 4, 5f));
		Play.Clean();
	}


	[Fact]
	public void RemoteDudeFollowsPosesOnTheHostsClock()
	{
		Play.Boot();
		using (Copy ann = new Copy("p_Ann", "Ann"))
		{
			QuickGame(ann);
			Transform other = Go("network_dude_1").transform;
			// Poses are dated 2 s ahead, so the dude is first held at the oldest pose (x 0) until
			// the shown time reaches them.
			double t0 = Time.time + 2f;
			// Sent out of order; shown 0.1 s behind the clock: held at the oldest, then between two,
			// then on along the last two up to the proxy's extrapolation limit (0.5 s), then held.
			ann.Send(Pose(t0 + 0.5, 1, 2), false);
			ann.Send(Pose(t0, 0, 2), false);
			ann.Send(Pose(t0 + 1, 3, 2), false);
			Assert.True(Until(ann, () => other.position == new Vector3(0, 0, 2), 1f));
			// Expected x over t = shown time - t0: t 0.25 gives 0.5 between poses x 0 and 1; t
			// 0.75 gives 1 + 4 * 0.25 = 2; t 1.2 extrapolates at (3 - 1) / 0.5 = 4 per second to
			// 3.8.
			Func<double, double> x = t => t < 0.5 ? 2 * t : t < 1 ? 1 + 4 * (t - 0.5) : 3 + 4 * (t - 1);
			foreach (double at in new[] { 0.25, 0.75, 1.2 })
			{
				Play.Until(() => Time.time - 0.1 >= t0 + at, 3f);
				// Checked to three decimal places.
				Assert.Equal(x(Time.time - 0.1 - t0), other.position.x, 3);
			}
			Play.Until(() => Time.time - 0.1 >= t0 + 2.5, 3f);
			float held = other.position.x;
			Play.Wait(0.5f);
			Assert.Equal(held, other.position.x);
			// Extrapolation stops 0.5 s past the last pose, at 3 + 4 * 0.5 = 5, so the held value
			// lies just under or at 5.
			Assert.InRange(held, 4.8f, 5f);

			// Ann hosts: her answer to this side's ping, her clock 100 s ahead, sets the clock poses are
			// shown on, half the round trip later.
			ann.got.Clear();
			// The game pings the host on its own; Ann echoes the ping's sent time with her clock
			// 100 s ahead.
			Assert.True(Until(ann, () => ann.Last<GPPing>() != null, 2f));
			double sent = ann.Last<GPPing>().sent, answered = Time.time;
			ann.Send(new GPPing { sent = sent, time = answered + 100, to = "p_Tester" }, false);
			GPMultiplayerGameManager manager = Play.Get<GPMultiplayerGameManager>("lobby");
			Assert.True(Until(ann, () => manager.pings.ContainsKey("p_Ann"), 2f));
			// The clock offset is Ann's time at the answer minus the send time, less half the
			// measured round trip: with sent 10, answered 10.2 and a round trip of 0.2, the offset
			// is 100 + 0.2 - 0.1 = 100.1.
			Assert.Equal(100 + answered - sent - manager.pings["p_Ann"] / 2, manager.referenceTime - Time.time, 3);
		}
		Play.Clean();
	}

	/// <summary>Every box, power-up and dude (by participant) of the field, one line each, sorted.</summary>
	static string Field()
	{
		// Vector3.ToString rounds to one decimal, and the ordinal sort removes any dependence on
		// the order the scene returns objects.
		IEnumerable<string> lines = GameObject.FindGameObjectsWithTag("DestructibleBox").Select(b => "box " + b.transform.position + " " + b.GetComponent<BoxScript>().powerUpType)
			.Concat(GameObject.FindGameObjectsWithTag("PowerUp").Select(p => "power-up " + p.transform.position + " " + p.GetComponent<PowerUp>().type))
			.Concat(GameObject.FindGameObjectsWithTag("UndestructibleBox").Select(w => "wall " + w.transform.position))
			.Concat(new[] { "dude", "network_dude_1" }.Select(d => Go(d).GetComponent<DudeNetworkProxy>().partisipiantID + " " + Go(d).transform.position));
		return string.Join("\n", lines.OrderBy(l => l, StringComparer.Ordinal));
	}

	[Fact]
	public void MapReplayedFromTheGameSetupEqualsTheOriginal()
	{
		Play.Boot();
		// Two connected participants; p_A rolls the map and p_B replays it.
		List<Participant> players = new[] { "p_A", "p_B" }.Select(id => new Participant(id, id, Participant.ParticipantStatus.ConnectionEstablished, null, true)).ToList();
		bool blue = false, filled = false;
		// Random maps are retried up to 30 times until both an empty power-up cell and a box
		// hiding a power-up have been seen, so both cases are compared.
		for (int i = 0; i < 30 && !(blue && filled); i++)
		{
			Play.Load(4);
			Host.Step();
			GPGameSetup setup = Play.Get<GameSetupMultiplayer>("game_controller").InitMap("p_A", players);
			string original = Field();
			MemoryStream sent = new MemoryStream();
			// The setup goes through BinaryFormatter as it would over the relay, so p_B builds
			// from a deserialised copy.
			new BinaryFormatter().Serialize(sent, setup);
			Play.Load(4);
			Host.Step();
			Play.Get<GameSetupMultiplayer>("game_controller").InitMap("p_B", players, (GPGameSetup)new BinaryFormatter().Deserialize(new MemoryStream(sent.ToArray())));
			// The replayed field must match the rolled one line for line.
			Assert.Equal(original, Field());
			blue |= setup.spawnedPowerUp.Contains(PowerUps.none);
			filled |= Enumerable.Range(0, 187).Any(c => setup.spawnedBoxes[c] && setup.spawnedPowerUp[c] != PowerUps.none);
		}
		Assert.True(blue && filled);
		Play.Clean();
	}

	[Fact]
	public void HitsCountForTheBombsOwner()
	{
		Play.Boot();
		using (Copy ann = new Copy("p_Ann", "Ann"))
		{
			QuickGame(ann);
			PlayerHealthScript annHealth = Go("network_dude_1").GetComponent<PlayerHealthScript>();
			ann.Send(new GPDudeDamage { damage = 0.25f, partisipiant = "p_Ann" });
			ann.Send(new GPDudeDamage { damage = 0.25f, partisipiant = "p_Tester" });
			// Two quarter hits take Ann from 1 to 0.5, but only the one naming p_Tester counts as
			// this side's hit, and no kill.
			Assert.True(Until(ann, () => annHealth.health == 0.5f, 2f));
			Assert.Equal(new[] { 1, 0 }, new[] { GameResults.hits, GameResults.kills });
			// Ann's bomb at this side's dude: the hit goes out with Ann as the bomb's owner.
			ann.Send(new GPPlaceBomb { pos = new GPVector3(new Vector3(-7, 0, 0)) });
			Assert.True(Until(ann, () => ann.Last<GPDudeDamage>() != null, 5f));
			Assert.Equal("p_Ann", ann.Last<GPDudeDamage>().partisipiant);
			Assert.Equal(1f, ann.Last<GPDudeDamage>().damage);
			Assert.Equal(0f, Go("dude").GetComponent<PlayerHealthScript>().health);
		}
		Play.Clean();
	}
}
