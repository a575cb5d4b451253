/*
 * Handles a zombie's health and death cycle. Bomb hits lower health and add to the score. Update
 * then disables movement and plays the death animation, and after resetAfterDeadTime it sinks the
 * body, may drop a power-up and deactivates the object with its state restored for reuse.
 */
using UnityEngine;

public class ZombiHealth : MonoBehaviour, IPauseable {
  public int health = 1;
  public float resetAfterDeadTime = 5f;
  public AudioClip hitClip;
  public AudioClip fallClip;
  
  private Animator anim;
  private HashIDs hash;
  private GameObject dudeBody;
  private ZombiAgent zombyAgent;
  private NaviAgent naviAgent;
  private ZombieSoundFx zombieSound;
  private SceneFadeInOut sceneFadeInOut;
  private float timer;
  private bool playerDead;
  private bool playedFallSound;
  private bool paused;
  
  
  void Awake ()
  {
    anim = GetComponent<Animator>();
    dudeBody = transform.FindChild("body").gameObject;
    zombyAgent = GetComponent<ZombiAgent>();
    zombieSound = GetComponent<ZombieSoundFx>();
    naviAgent = GetComponent<NaviAgent>();
    hash = GameObject.FindGameObjectWithTag(Tags.gameController).GetComponent <HashIDs> ();
    sceneFadeInOut = GameObject.FindGameObjectWithTag(Tags.fader).GetComponent<SceneFadeInOut>();
  }
  
  void Update ()
  {
    if (health <= 0f)
    {
      if(!playerDead)
        PlayerDying ();
      else
      {
        PlayerDead ();
        LevelReset ();
      }
    }
  }
  
  void PlayerDying ()
  {
    playerDead = true;
    zombyAgent.enabled = false;
    naviAgent.enabled = false;
    zombieSound.enabled = false;
    anim.SetBool(hash.deadBool, true);
  }
  
  void PlayerDead () {
    if (anim.GetCurrentAnimatorStateInfo(0).nameHash == hash.dyingState)
      anim.SetBool(hash.deadBool, false);
    
    if (anim.GetFloat(hash.bodyFall) > 0.5f && !playedFallSound) {
      playedFallSound = true;
      AudioSource.PlayClipAtPoint(fallClip, transform.position, 0.5f);
    }
    
    anim.SetFloat(hash.speedFloat, 0);
    audio.Stop();
  }
    
  void LevelReset () {
    timer += Time.deltaTime;
    // From half of resetAfterDeadTime on, the body sinks 0.01 units per frame; with the default 5
    // seconds, sinking starts at 2.5 seconds.
    if (timer >= resetAfterDeadTime * 0.5f) {
      transform.position = transform.position + Vector3.down * 0.01f;
    }
    
    if (timer >= resetAfterDeadTime) {
      float rand = Random.Range(0, 1f);
      
      // A power-up drops with about a 67% chance, placed on the ground at the rounded grid
      // position, e.g. (3.4, 1.2, 6.6) becomes (3, 0, 7).
      if (rand > 0.33f){
        GameObject go = PowerUpPoolerScript.current.GetRandomPowerUp();
        
        Vector3 pos = transform.position;
        pos.y = 0;
        pos.x = Mathf.Round(pos.x);
        pos.z = Mathf.Round(pos.z); 
        
        go.transform.position = pos;
        go.SetActive(true);
      }
      
      // Restoring health, flags and components after deactivation leaves the object ready to run
      // again when it is reactivated.
      gameObject.SetActive(false);
      
      health = 1;
      playerDead = false;
      playedFallSound = false;
      zombyAgent.enabled = true;
      naviAgent.enabled = true;
      zombieSound.enabled = true;
      anim.SetBool(hash.deadBool, false);
      timer = 0;
    }
  }
  
  
  void TakeDamage (BombScript bomb) {
    if (paused) return;
    
    StartCoroutine(OnHit(bomb));
  }
  
  System.Collections.IEnumerator OnHit (BombScript bomb) {
    // Hits that land after death or at zero health change neither health nor score.
    if (playerDead || health <= 0) yield break;
    
    health--;
    
    //get score
    if (bomb.owner.tag == Tags.player) {
      // The hit that brings health to 0 counts as a kill and earlier hits count as hits; bombs
      // whose owner isn't tagged as the player score nothing.
      if (health == 0)
        GameResults.kills++;
      else 
        GameResults.hits++;
    }
      
    AudioSource.PlayClipAtPoint(hitClip, transform.position);
  }
  
  public void Pause() {
    paused = true;
  }
  public void Resume() {
    paused = false;
  }
}
