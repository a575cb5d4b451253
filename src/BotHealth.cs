/*
 * Tracks a bot's hit points and runs its death sequence. Hits arrive through TakeDamage and lower
 * health in OnHit. Once health reaches zero, Update calls PlayerDying on the first frame and then
 * PlayerDead plus LevelReset on every later frame, until the object deactivates itself.
 */
using UnityEngine;
using System.Collections;

public class BotHealth : MonoBehaviour, IPauseable 
{
	//einstellbare Variablen
	public int health = 1;
	public float resetAfterDeadTime = 5f;
	public AudioClip hitClip;
	public AudioClip fallClip;

	// interner State
	private float timer = 0;
	private bool playerDead = false;
	private bool playedFallSound = false;
	
	// GameObject-Referenzen
	private GameControllerScript gameController;
	private Animator anim;
	private HashIDs hash;
	private GameObject dudeBody;
	private BotAgent botAgent;
	private NaviAgent naviAgent;
	private SceneFadeInOut sceneFadeInOut;

	private bool paused = false;

	void Awake ()
	{
		anim = GetComponent<Animator> ();
		dudeBody = transform.FindChild("body").gameObject;
		botAgent = GetComponent<BotAgent> ();
		naviAgent = GetComponent<NaviAgent> ();
		hash = GameObject.FindGameObjectWithTag("GameController").GetComponent<HashIDs>();
		sceneFadeInOut = GameObject.FindGameObjectWithTag("Fader").GetComponent<SceneFadeInOut>();
		gameController = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameControllerScript>();
	}
	
	void Update()
	{
		if(health <= 0f)
		{
			if(!playerDead)
			{
				//Factorizated into function PlayerDying()
				PlayerDying();
			}
			else
			{
				// Factorizated into function PlayerDead
				PlayerDead();
				// Reset the level.
				LevelReset();
			}
		}
	}

	void PlayerDying()
	{
		// Disabling BotAgent stops its decision coroutine through its OnDisable; setting
		// playerDead first makes this block and the OpponentDied report run only once.
		playerDead = true;
		botAgent.enabled = false;
		naviAgent.enabled = false;
		anim.SetBool(hash.deadBool, true);
		gameController.OpponentDied ();
	}

	void PlayerDead()
	{
		if (anim.GetCurrentAnimatorStateInfo (0).nameHash == hash.dyingState) 
			anim.SetBool (hash.deadBool, false);

		// The fall clip plays once, on the first frame the bodyFall animator float exceeds 0.5.
		if (anim.GetFloat (hash.bodyFall) > 0.5f && !playedFallSound) 
		{
			playedFallSound = true;
			AudioSource.PlayClipAtPoint(fallClip, transform.position, 0.5f);
		}
		anim.SetFloat (hash.speedFloat, 0f);
		audio.Stop();
	}

	void LevelReset()
	{
		timer += Time.deltaTime;

		// With resetAfterDeadTime 5, the body sinks 0.01 units per frame from 2.5 seconds after
		// death, and the object is deactivated at 5 seconds.
		if(timer >= resetAfterDeadTime * 0.5f)
			transform.position = transform.position + Vector3.down * 0.01f;

		if(timer >= resetAfterDeadTime)
			gameObject.SetActive (false);
	}

	bool BotsAlive()
	{
		bool botsAlive = false;
		GameObject[] bots = GameObject.FindGameObjectsWithTag ("Bot");
		foreach (GameObject bot in bots) 
		{
			if (bot.GetComponent<BotHealth>().health > 0)
			{
				botsAlive = true;
				break;
			}
		}
		return botsAlive;
	}

	void TakeDamage (BombScript bomb)
	{
		// Hits taken while paused are dropped, not deferred.
		if (paused)
			return;

		StartCoroutine (OnHit (bomb));
		
	}

	IEnumerator OnHit(BombScript bomb)
	{
		// Hits after death, or after the fatal one in the same frame, neither lower health nor count
		// kills.
		if(playerDead || health <= 0)
			yield break;
		
		health--;
		
		// Only bombs owned by the Player count toward GameResults: with health 2, the first hit
		// adds to hits and the second to kills.
		if(bomb.owner.tag == "Player")
		{
			if(health == 0)
				GameResults.kills ++;
			else
				GameResults.hits ++;
		}
		
		AudioSource.PlayClipAtPoint (hitClip, transform.position);
	}

	public void Pause()
	{
		paused = true;
	}
	
	public void Resume()
	{
		paused = false;
	}
}
