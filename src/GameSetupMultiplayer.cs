/*
 * Builds a networked match's arena from a map texture and places the local and remote player
 * figures. Start finds the box pool, the network manager and all player figures, then hides the
 * figures so nothing shows before a layout is applied. The two-argument InitMap picks a random map
 * and creates walls, boxes and power-ups from pixel colours. It records boxes, power-up types and
 * spawn positions in a GPGameSetup and returns it. The three-argument InitMap rebuilds the same
 * arena from such a record. The pixel scan state (spawnPoints, freeFieldList, freeFieldCounter,
 * fillFreeFields) is never cleared, so it builds up across calls.
 */
using UnityEngine;
using System.Collections.Generic;
using GooglePlayGames.BasicApi.Multiplayer;

public class GameSetupMultiplayer : GameSetup 
{

	/// <summary>
	/// Fraction of white cells that get a random box: with 40 white cells and 0.75, the fill loop
	/// places 30 boxes.
	/// </summary>
	public float dynamicFill = 0.75f;
	/// <summary>
	/// Pixel-to-world offsets: pixel (3, 2) lands at world (-5, 0, -3).
	/// </summary>
	private int offsetX = -8;
	private int offsetY = -5;
	/// <summary>
	/// Cleared by any blue pixel, which turns off the random fill of free cells for that map.
	/// </summary>
	private bool fillFreeFields = true;

	private int freeFieldCounter;
	private List<Vector3> freeFieldList;
	
	private List<Vector3> spawnPoints;

	private GameControllerScript gameController;
	private PoolerScript boxPooler;

	private GameObject ownDude;
	/// <summary>
	/// Remote figures found by tag. InitMap hands them out in order and then deactivates slots up
	/// to index 6, so at least seven must exist.
	/// </summary>
	private GameObject[] networkDudes;
	private GPMultiplayerGameManager gameManager;

	void Awake()
	{
		freeFieldList = new List<Vector3>();
		spawnPoints = new List<Vector3>(8);
		
	}

	void Start()
	{
		boxPooler = GetComponent<PoolerScript>();
		gameManager = GameObject.FindGameObjectWithTag("NetworkManager").GetComponent<GPMultiplayerGameManager>();
		ownDude = GameObject.FindGameObjectWithTag("Player");
		networkDudes = GameObject.FindGameObjectsWithTag("NetworkPlayer");
		// Kept hidden until InitMap positions and activates the figures.
		ownDude.SetActive(false);

		foreach (GameObject dude in networkDudes) 
		{
			dude.SetActive(false);
		}
	}

	void Start0()
	{
		
		gameManager.names.Add("test1", "test1");
		gameManager.names.Add("test2", "test2");
		gameManager.names.Add("test3", "test3");
		gameManager.names.Add("test4", "test4");
		gameManager.names.Add("test5", "test5");
		InitMap("test1", new List<Participant>(new Participant[] {
			new Participant("test1", "test1", Participant.ParticipantStatus.ConnectionEstablished, null, true), 
			new Participant("test2", "test2", Participant.ParticipantStatus.ConnectionEstablished, null, true), 
			new Participant("test3", "test3", Participant.ParticipantStatus.ConnectionEstablished, null, true), 
			new Participant("test4", "test4", Participant.ParticipantStatus.ConnectionEstablished, null, true), 
			new Participant("test5", "test5", Participant.ParticipantStatus.ConnectionEstablished, null, true), 
			new Participant("test8", "test8", Participant.ParticipantStatus.ConnectionEstablished, null, true), 
		}));
	}
	
	
	/// <summary>
	/// Scans map 6 to record power-up types, then hands the record to the rebuilding overload of
	/// InitMap with six participants.
	/// </summary>
	void Start1()
	{
		gameManager.names.Add("test1", "test1");
		gameManager.names.Add("test2", "test2");
		gameManager.names.Add("test3", "test3");
		gameManager.names.Add("test4", "test4");
		gameManager.names.Add("test5", "test5");
		GPGameSetup gameSetup = new GPGameSetup()
		{
			mapId = 6,
			spawnedBoxes = new bool[11 * 17],
			spawnedPowerUp = new PowerUps?[11 * 17],
			spawnedPlayer = new List<GPVector3>(new GPVector3[] 
			{
				new GPVector3(),
				new GPVector3(),
				new GPVector3(),
				new GPVector3(),
				new GPVector3(),
				new GPVector3(),
				new GPVector3(),
				new GPVector3()
			})
		};
		Texture2D map  = Resources.Load("maps/map" + gameSetup.mapId) as Texture2D;
		for (int x = 0; x < map.width; x ++)
		{
			for (int y = 0; y < map.height; y++)
			{
				Color color = map.GetPixel(x,y);
				if (color.Equals(new Color(0.0f, 0.5019608f, 0.0f, 1)))
				{
					continue;
				}
				else if (color.Equals(Color.red))
				{
					continue;
				}
				else if (color.Equals(Color.black))
				{
					continue;
				}
				else if (color.Equals(Color.blue))
				{
					fillFreeFields = false;
					GameObject newDynamicBox = boxPooler.GetPooledObject();
					newDynamicBox.transform.position = new Vector3(x + offsetX, 0, y + offsetY);
					newDynamicBox.GetComponent<BoxScript>().powerUpType = PowerUps.none;
					gameSetup.spawnedPowerUp[x + (y * 17)] = PowerUps.none;
					continue;
				}
				else if (color.Equals(new Color(1.0f, 1.0f, 0.0f, 1f)))
				{
					GameObject powerUp = PowerUpPoolerScript.current.GetRandomPowerUp();
					gameSetup.spawnedPowerUp[x + (y * 17)] = powerUp.GetComponent<PowerUp>().type;
					
					continue;
				}
				else if (color.Equals(Color.white))
				{
					continue;
				}
			}
		}
		InitMap("test1", new List<Participant>(new Participant[] {
			new Participant("test1", "test1", Participant.ParticipantStatus.ConnectionEstablished, null, true), 
			new Participant("test2", "test2", Participant.ParticipantStatus.ConnectionEstablished, null, true), 
			new Participant("test3", "test3", Participant.ParticipantStatus.ConnectionEstablished, null, true), 
			new Participant("test4", "test4", Participant.ParticipantStatus.ConnectionEstablished, null, true), 
			new Participant("test5", "test5", Participant.ParticipantStatus.ConnectionEstablished, null, true), 
			new Participant("test8", "test8", Participant.ParticipantStatus.ConnectionEstablished, null, true), 
		}), gameSetup);
	}
	
	/// <summary>
	/// Generates a fresh arena and returns its description, so the other overload can rebuild the
	/// same layout.
	/// </summary>
	public GPGameSetup InitMap(string MyParticipantId, List<Participant> players)
	{
		// Unity's integer Random.Range excludes the upper bound, so maps 1 to 29 can be picked.
		int rand = Random.Range(1, 30);
		GPGameSetup gameSetup = new GPGameSetup()
		{
			mapId = rand,
			spawnedBoxes = new bool[11 * 17],
			spawnedPowerUp = new PowerUps?[11 * 17],
			spawnedPlayer = new List<GPVector3>()
		};
		Texture2D map  = Resources.Load("maps/map" + rand) as Texture2D;
		for (int x = 0; x < map.width; x ++)
		{
			for (int y = 0; y < map.height; y++)
			{
				Color color = map.GetPixel(x,y);
				if (color.Equals(new Color(0.0f, 0.5019608f, 0.0f, 1)))
				{
					// Spawn candidates; each player later takes one and removes it from the list.
					spawnPoints.Add(new Vector3(x + offsetX, 0, y + offsetY));
				}
				else if (color.Equals(Color.red))
				{
					continue;
				}
				else if (color.Equals(Color.black))
				{
					Instantiate(staticBoxPrefab, new Vector3(x + offsetX, 0, y + offsetY), Quaternion.identity);
				}
				else if (color.Equals(Color.blue))
				{
					fillFreeFields = false;
					GameObject newDynamicBox = boxPooler.GetPooledObject();
					newDynamicBox.transform.position = new Vector3(x + offsetX, 0, y + offsetY);
					newDynamicBox.GetComponent<BoxScript>().powerUpType = PowerUps.none;
					newDynamicBox.SetActive(true);
					// Recorded so the rebuild places a box here too; the none power-up marks an
					// empty box.
					gameSetup.spawnedBoxes[x + (y * 17)] = true;
					gameSetup.spawnedPowerUp[x + (y * 17)] = PowerUps.none;
					
				}
				else if (color.Equals(new Color(1.0f, 1.0f, 0.0f, 1f)))
				{
					GameObject powerUp = PowerUpPoolerScript.current.GetRandomPowerUp();
					powerUp.transform.position = new Vector3(x + offsetX, 0, y + offsetY);
					powerUp.SetActive(true);
					// The drawn type is stored, so the rebuild takes the same kind from its own
					// pool.
					gameSetup.spawnedPowerUp[x + (y * 17)] = powerUp.GetComponent<PowerUp>().type;
				}
				else if (color.Equals(Color.white))
				{
					freeFieldCounter++;
					// Free cells become candidates for the random box fill below.
					freeFieldList.Add(new Vector3(x + offsetX, 0, y + offsetY));
				}
			}
		}
		// Runs only when the map had no blue pixel. Each pass takes a random free cell and removes
		// it, so no cell gets two boxes. The box's power-up type comes from a freshly drawn random
		// power-up object.
		for (int i = 0; i < freeFieldCounter * dynamicFill && fillFreeFields; i++) 
		{

			int index = Random.Range(0,freeFieldList.Count);
			Vector3 pos = freeFieldList[index];
			PowerUps powerUpType = PowerUpPoolerScript.current.GetRandomPowerUp().GetComponent<PowerUp>().type;
			GameObject newDynamicBox = boxPooler.GetPooledObject();
			newDynamicBox.transform.position = pos;
			newDynamicBox.GetComponent<BoxScript>().powerUpType = powerUpType;
			newDynamicBox.SetActive(true);
			freeFieldList.RemoveAt(index);
			// Converts the world position back to its grid slot: world (-5, 0, -3) gives 3 + 2 *
			// 17 = 37.
			gameSetup.spawnedBoxes[(int)(pos.x-offsetX + ((pos.z - offsetY) * 17))] = true;
			gameSetup.spawnedPowerUp[(int)(pos.x-offsetX + ((pos.z - offsetY) * 17))] = powerUpType;

		}
		int counter = 0;
		int networkCounter = 0;
		foreach (var player in players)
		{
			// Each player draws a random remaining spawn point, removed at the end of the
			// iteration so no two players share one.
			int spawnId = Random.Range(0, spawnPoints.Count);
			Vector3 spawnPoint = spawnPoints[spawnId];
			
			
			// The local participant drives the own figure; every other participant takes the next
			// network figure in list order.
			if (player.ParticipantId == MyParticipantId) 
			{
				DudeNetworkProxy dude = ownDude.GetComponent<DudeNetworkProxy>();
				dude.myPartisipiantID = MyParticipantId;
				dude.partisipiantID = player.ParticipantId;
				dude.enabled = true;
				ownDude.transform.position = spawnPoint;
				ownDude.SetActive(true);
			}
			else 
			{
				DudeNetworkProxy dude = networkDudes[networkCounter].GetComponent<DudeNetworkProxy>();
				// Fallback label when the network manager has no name for this participant.
				// counter also counts the local player, so a remote right after a local first
				// player is labelled Player 1.
				string name = "Player " + counter;
				if (gameManager.names.ContainsKey(player.ParticipantId)) 
				{
					name = gameManager.names[player.ParticipantId];
				}
				dude.playerName = name;
				dude.myPartisipiantID = MyParticipantId;
				dude.partisipiantID = player.ParticipantId;
				dude.enabled = true;
				networkDudes[networkCounter].transform.position = spawnPoint;
				networkDudes[networkCounter].SetActive(true);
				
				networkCounter++;
			}

			// Spawn positions are appended in players order, which the rebuild relies on.
			gameSetup.spawnedPlayer.Add(new GPVector3(spawnPoint));
			spawnPoints.RemoveAt(spawnId);
			counter++;

		}
		// Hides unused network figures: with three remote players, slots 3 to 6 are switched off.
		for (int i = networkCounter; i < 7; i++) 
		{
			networkDudes[i].SetActive(false);
		}
		return gameSetup;

	}

	/// <summary>
	/// Rebuilds an arena from a recorded GPGameSetup with no random choices. It needs the same map,
	/// a record made by the generating overload, and the same players in the same order.
	/// </summary>
	public void InitMap(string MyParticipantId, List<Participant> players, GPGameSetup gameSetup)
	{
		Texture2D map  = Resources.Load("maps/map" + gameSetup.mapId) as Texture2D;
		for (int x = 0; x < map.width; x ++)
		{
			for (int y = 0; y < map.height; y++)
			{
				Color color = map.GetPixel(x,y);
				// Spawn cells are not tested here. They fall into the last branch, find no
				// recorded power-up and stay empty.
				if (color.Equals(Color.red))
				{
					continue;
				}
				else if (color.Equals(Color.black))
				{
					Instantiate(staticBoxPrefab, new Vector3(x + offsetX, 0, y + offsetY), Quaternion.identity);
				}
				else if (color.Equals(new Color(1.0f, 1.0f, 0.0f, 1f)))
				{
					// The generating overload stores a type for every yellow cell, which this cast
					// needs.
					PowerUps? type = gameSetup.spawnedPowerUp[x + (y * 17)];
					GameObject powerUp = SpawnPowerUp((PowerUps)type);
					powerUp.transform.position = new Vector3(x + offsetX, 0, y + offsetY);
					powerUp.SetActive(true);
				}
				else if (gameSetup.spawnedBoxes[x + (y* 17)])
				{
					GameObject newDynamicBox = boxPooler.GetPooledObject();
					newDynamicBox.transform.position = new Vector3(x + offsetX, 0, y + offsetY);
					BoxScript script = newDynamicBox.GetComponent<BoxScript>();
					PowerUps? type = gameSetup.spawnedPowerUp[x + (y* 17)];
					// Boxes carry their recorded power-up, which is none for boxes placed from
					// blue pixels.
					script.powerUpType = (PowerUps)type;
					newDynamicBox.SetActive(true);
				}
				else
				{
					PowerUps? type = gameSetup.spawnedPowerUp[x + (y * 17)];
					// Cells with nothing recorded, or only the none marker, get no loose power-up.
					if (type.HasValue && gameSetup.spawnedPowerUp[x + (y * 17)] != PowerUps.none) 
					{
						GameObject powerUp = SpawnPowerUp((PowerUps)type);
						powerUp.transform.position = new Vector3(x + offsetX, 0, y + offsetY);
						powerUp.SetActive(true);
					}
				}
			}
		}
		
		int counter = 0;
		int networkCounter = 0;
		foreach (var player in players)
		{
			// Spawn positions match players by index, so the players order must equal the order
			// used when generating.
			Vector3 spawnPoint = gameSetup.spawnedPlayer[counter].Vector;
			if (player.ParticipantId == MyParticipantId) 
			{
				DudeNetworkProxy dude = ownDude.GetComponent<DudeNetworkProxy>();
				dude.myPartisipiantID = MyParticipantId;
				dude.partisipiantID = player.ParticipantId;
				dude.enabled = true;
				ownDude.transform.position = spawnPoint;
				ownDude.SetActive(true);
			}
			else 
			{
				DudeNetworkProxy dude = networkDudes[networkCounter].GetComponent<DudeNetworkProxy>();
				string name = "Player " + counter;
				if (gameManager.names.ContainsKey(player.ParticipantId)) 
				{
					name = gameManager.names[player.ParticipantId];
				}
				dude.playerName = name;
				dude.myPartisipiantID = MyParticipantId;
				dude.partisipiantID = player.ParticipantId;
				dude.enabled = true;
				networkDudes[networkCounter].transform.position = spawnPoint;
				networkDudes[networkCounter].SetActive(true);
				
				networkCounter++;
			}
			
			counter++;
			

		}
		for (int i = networkCounter; i < 7; i++) 
		{
			networkDudes[i].SetActive(false);
		}

		
	}
	
	/// <summary>
	/// Maps a power-up type to its pool getter; any other value, such as none, returns null.
	/// </summary>
	private GameObject SpawnPowerUp(PowerUps powerUpType) 
	{
		GameObject powerUpObject = null;
		switch (powerUpType) 
		{
		case PowerUps.extra_slot :
			powerUpObject = PowerUpPoolerScript.current.GetPooledSlot();
			break;
		case PowerUps.range:
			powerUpObject = PowerUpPoolerScript.current.GetPooledRange();
			break;
		case PowerUps.speed:
			powerUpObject = PowerUpPoolerScript.current.GetPooledSpeed();
			break;
		case PowerUps.time:
			powerUpObject = PowerUpPoolerScript.current.GetPooledTime();
			break;
		}
		return powerUpObject;
	}
	
}
