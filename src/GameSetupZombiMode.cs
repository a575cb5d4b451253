using UnityEngine;
using System.Collections;

/// <summary>
/// Builds the map like single player but places only the player; once the countdown is over,
/// zombies come out of the spawn points, and a dead one comes back after respawnDelay. There is
/// no winner: the match ends when the player dies.
/// </summary>
public class GameSetupZombiMode : GameSetupSingleplayer, IPauseable
{
	public GameObject zombieObject;
	public int zombieCount = 5;
	public float spawnDelay = 3f;
	public float respawnDelay = 5f;

	private bool pause = false;

	protected override void Start()
	{
		// The player is the only one placed; every other spawn point is left to the zombies.
		GameSettings.players = 1;
		base.Start();
		StartCoroutine(SpawnZombies());
	}

	IEnumerator SpawnZombies()
	{
		// The countdown is over once it has switched the player's movement on.
		PlayerMovement playerMovement = GameObject.FindGameObjectWithTag(Tags.player).GetComponent<PlayerMovement>();
		while (!playerMovement.enabled || pause)
			yield return 0;

		for (int i = 0; i < zombieCount; i++)
		{
			GameObject zombie = (GameObject)Instantiate(zombieObject, RandomSpawnPoint(), Quaternion.identity);
			StartCoroutine(Respawn(zombie));
			yield return StartCoroutine(Wait(spawnDelay));
		}
	}

	/// <summary>
	/// ZombiHealth deactivates and resets a dead zombie; it is brought back at a spawn point.
	/// </summary>
	IEnumerator Respawn(GameObject zombie)
	{
		while (true)
		{
			while (zombie.activeSelf)
				yield return 0;
			yield return StartCoroutine(Wait(respawnDelay));
			zombie.transform.position = RandomSpawnPoint();
			zombie.SetActive(true);
		}
	}

	IEnumerator Wait(float seconds)
	{
		float timer = 0f;
		while (timer < seconds)
		{
			if (!pause)
				timer += Time.deltaTime;
			yield return 0;
		}
	}

	Vector3 RandomSpawnPoint()
	{
		return spawnPoints[Random.Range(0, spawnPoints.Count)];
	}

	public void Pause()
	{
		pause = true;
	}

	public void Resume()
	{
		pause = false;
	}
}
