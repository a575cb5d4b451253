/*
 * Builds a single-player arena from a random map texture, places the player and bots, and starts
 * the match. Start sends every pixel through CreateObject, which creates walls and boxes,
 * activates power-ups and collects spawn and free cells. InitMap then fills free cells with boxes
 * and gives each player a spawn point, before StartGame begins the countdown.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class GameSetupSingleplayer : GameSetup 
{
	public GameObject botObject;
	public GameObject dynamicBoxPrefab;
	
	public float dynamicFill = 0.75f;
	private int offsetX = -8;
	private int offsetY = -5;
	private bool fillFreeFields = true;

	private int freeFieldCounter;
	private List<Vector3> freeFieldList = new List<Vector3>();

	protected List<Vector3> spawnPoints = new List<Vector3>(8);

	private GameControllerScript gameController;

	protected virtual void Start()
	{
		gameController = GetComponent<GameControllerScript>();

		Texture2D map  = Resources.Load("maps/map" + Random.Range(1, 30)) as Texture2D;
		for (int x = 0; x < map.width; x ++)
		{
			for (int y = 0; y < map.height; y++)
			{
				CreateObject(map.GetPixel(x,y), x, y);
			}
		}

		InitMap();
		gameController.StartGame();
	}

	private void CreateObject(Color color, int posX, int posZ)
	{
		GameObject toCreate = null;
		if (color.Equals(new Color(0.0f, 0.5019608f, 0.0f, 1)))
			{
			spawnPoints.Add(new Vector3(posX + offsetX, 0, posZ + offsetY));
			}
		else if (color.Equals(Color.red))
		{
			return;
		}
		else if (color.Equals(Color.black))
		{
			toCreate = staticBoxPrefab;
		}
		else if (color.Equals(Color.blue))
		{
			fillFreeFields = false;
			toCreate = dynamicBoxPrefab;
		}
		else if (color.Equals(new Color(1.0f, 1.0f, 0.0f, 1f)))
		{
			GameObject powerUp = PowerUpPoolerScript.current.GetRandomPowerUp();
			powerUp.transform.position = new Vector3(posX + offsetX, 0, posZ + offsetY);
			powerUp.SetActive(true);
			return;
		}
		else if (color.Equals(Color.white))
		{
			freeFieldCounter++;
			freeFieldList.Add(new Vector3(posX + offsetX, 0, posZ + offsetY));
			return;
		}
		if (toCreate == null) 
		{
			return;
		}
		Instantiate(toCreate, new Vector3(posX + offsetX, 0, posZ + offsetY), Quaternion.identity);
	}
	
	private void InitMap()
	{
		// Random fill runs only when the map had no blue pixel. Each chosen cell is removed, so it
		// gets at most one box.
		for (int i = 0; i < freeFieldCounter * dynamicFill && fillFreeFields; i++) 
			{
				
				int index = Random.Range(0,freeFieldList.Count);
				Vector3 pos = freeFieldList[index];
				GameObject newDynamicBox = (GameObject)Instantiate(dynamicBoxPrefab, pos, Quaternion.identity);
			newDynamicBox.GetComponent<BoxScript>().powerUpType = PowerUpPoolerScript.current.GetRandomPowerUp().GetComponent<PowerUp>().type; 
			freeFieldList.RemoveAt(index);
			}
		// Index 0 gets the player prefab and the rest get bots, so the map needs at least
		// GameSettings.players spawn cells.
		for (int i = 0; i < GameSettings.players; i++) 
		{
			int SpawnPointIndex = Random.Range(0, spawnPoints.Count);
			Vector3 postion = spawnPoints[SpawnPointIndex];
			GameObject player = i == 0 ? playerObject : botObject;
			Instantiate(player, postion, Quaternion.identity);
			spawnPoints.RemoveAt(SpawnPointIndex);
		}
	}

	/// <summary>
	/// With the default referencePosition, world (-5, 0, -3) becomes grid (3, 0, 2).
	/// </summary>
	public Vector3 AbsToRelativ(Vector3 pos)
	{
		return pos - referencePosition;
	}
}
