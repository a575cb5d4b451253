/*
 * Drives a computer-controlled player: a staggered coroutine reads the node map EnviAgent
 * rebuilds, picks one goal and hands it to NaviAgent, placing bombs from its own pool when
 * standing on a bomb spot. Power-ups raise slots, range or move speed or shorten the fuse, and
 * later bombs and CanPlaceBomb use these values. Pause only sets a flag that the loop polls each
 * frame.
 */
using UnityEngine;
using System;
using System.Collections;

public class BotAgent : MonoBehaviour, IPauseable 
{
	//einstellbare Variablen
	public int slots = 1;
	public int range = 1;
	public float time = 3f;
	public float updateRate = 0.75f;

	
	// GameObject-Referenzen
	private EnviAgent enviAgent;
	private NaviAgent naviAgent;
	private BotHealth health;
	private BombPoolerScript bombpooler;

	private bool pause = false;

	void Awake () 
	{
		enviAgent = GetComponent<EnviAgent> ();
		naviAgent = GetComponent<NaviAgent> ();
		health = GetComponent<BotHealth> ();
		bombpooler = GetComponent<BombPoolerScript> ();
	}


	void OnEnable () 
	{
		StartCoroutine (DecisionMaker());
	}


	void OnDisable () 
	{
		StopAllCoroutines ();
	}

	IEnumerator DecisionMaker () 
	{
		// Waiting one frame and then a random fraction of updateRate spreads several bots'
		// decisions over different frames.
		yield return 0;
		yield return new WaitForSeconds (UnityEngine.Random.Range (0f, updateRate));

		while (true) 
		{
			if(pause)
			{
				yield return 0;
				continue;
			}

			EnviNode nearestPowerUp = null;
			EnviNode nearestSaveField = null;
			EnviNode nearestBombspot = null;
			EnviNode nearestPlaceBombSaveField = null;

			foreach (EnviNode node in enviAgent.nodes) {
				if(node == null)
					continue;
				else if(node.dangerous)
					continue;

				if(node.powerUp)
				{
					// The sqrDistance > 0 test keeps a later-found node at the bot's own position
					// (distance zero) from replacing a farther one; bomb spots use the same test.
					if (nearestPowerUp == null || (nearestPowerUp.sqrDistance > node.sqrDistance && node.sqrDistance > 0))
						nearestPowerUp = node;
				}
				if(nearestSaveField == null || nearestSaveField.sqrDistance > node.sqrDistance)
					nearestSaveField = node;
				if(!node.dangerousByOwnBomb)
					if(nearestPlaceBombSaveField == null || nearestPlaceBombSaveField.sqrDistance > node.sqrDistance)
						nearestPlaceBombSaveField = node;
				if(node.bombSpot)
				{
					if (nearestBombspot == null || (nearestBombspot.sqrDistance > node.sqrDistance && node.sqrDistance > 0))
						nearestBombspot = node;
				}
			}
			
			// First match wins: flee a dangerous current cell, bomb the current spot and retreat
			// out of the own blast line, fetch a power-up, else walk to a bomb spot. An off-grid
			// index reads as null through GridList and skips the first two branches.
			if (enviAgent.nodes[naviAgent.currentNode.index] != null && enviAgent.nodes[naviAgent.currentNode.index].dangerous && nearestSaveField != null)
			{
				naviAgent.SetDestination(nearestSaveField.position, -1f);
			}
			else if(nearestPlaceBombSaveField != null && enviAgent.nodes[naviAgent.currentNode.index] != null && enviAgent.nodes[naviAgent.currentNode.index].bombSpot && CanPlaceBomb())
			{
				PlaceBomb();
				naviAgent.SetDestination(nearestPlaceBombSaveField.position, 500f);
			}
			else if(nearestPowerUp != null)
			{
				naviAgent.SetDestination(nearestPowerUp.position, 500f);
			}
			else if (nearestBombspot != null)
			{
				naviAgent.SetDestination(nearestBombspot.position, 500f);
			}
			
			yield return new WaitForSeconds (updateRate);
		}
	}

	void PlaceBomb() 
	{
		Vector3 bombPosition = transform.position;
		bombPosition.x = Mathf.Round (bombPosition.x);
		bombPosition.z = Mathf.Round (bombPosition.z);
		bombPosition.y = 0;
		
		
		GameObject bomb = bombpooler.GetPooledObject ();
		
		// Time, range and owner are set before SetActive, so the bomb is already configured when
		// it is enabled.
		BombScript bombScript = bomb.GetComponent<BombScript>();
		bombScript.time = time;
		bombScript.range = range;
		bombScript.owner = gameObject;
		bomb.transform.position = bombPosition;
		
		bomb.SetActive (true);
	}

	public bool CanPlaceBomb()
	{
		int count = 0;
		foreach (var obj in bombpooler.pooledObjects) 
		{
			// Counts every active bomb from this bot's pool; with slots 1 and one bomb still
			// active, 1 > 1 fails and no bomb may be placed.
			if(obj.activeInHierarchy)
				count++;
		}

		
		Vector3 bombPosition = transform.position;
		bombPosition.x = Mathf.Round (bombPosition.x);
		bombPosition.z = Mathf.Round (bombPosition.z);
		bombPosition.y = 0;
		bool bombOnCell = false;
		foreach (var obj in bombpooler.pooledObjects) {
			if(obj.activeInHierarchy && obj.transform.position == bombPosition)
				bombOnCell = true;
		}


		return (slots > count) && !bombOnCell;
	}

	// collect powerups
	void OnTriggerEnter (Collider other) 
	{
		if (other.tag == "PowerUp" && health.health > 0 && other.gameObject.activeInHierarchy) 
		{
			PowerUp powerUp = other.GetComponent<PowerUp>();
			CollectItem(powerUp.type);
			other.SendMessage("SetInaktive");
		}
	}

	void CollectItem(PowerUps itemType)
	{
		switch (itemType) 
		{
		case PowerUps.extra_slot:
			slots ++;
			break;
		case PowerUps.range:
			range ++;
			break;
		case PowerUps.speed:
			naviAgent.moveSpeed ++;
			break;
		case PowerUps.time:
			// Each pickup shortens the fuse by half a second but never below one: 3 becomes 2.5,
			// and 1.2 becomes 1.
			time = Mathf.Clamp(time - 0.5f, 1f, float.MaxValue);
			break;
		}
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
