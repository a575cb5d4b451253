/*
 * Drives a zombie. Two coroutines started on enable keep choosing a navigation target and dealing
 * contact damage, while Update plays footstep audio from animator curves. The decision loop sends
 * the agent to the nearest safe tile when its current tile is dangerous, and otherwise toward the
 * player. Pausing makes both loops wait frame by frame without ending them.
 */
using UnityEngine;
using System.Collections;

public class ZombiAgent : MonoBehaviour, IPauseable {
  public float damage = 0.05f;
  public float damageDelay = 1.0f;
  public float updateRate = 0.75f;
    
  private ZombieEnviAgent enviAgent;
  private NaviAgent naviAgent;
  private Transform player;
  private Animator anim;
  private HashIDs hash;
  private bool madeStep = false;
  
  private bool pause = false;
  
  void Awake ()
  {
      anim = GetComponent <Animator> ();
      hash = GameObject.FindGameObjectWithTag (Tags.gameController).GetComponent <HashIDs> ();
      naviAgent = GetComponent<NaviAgent>();
      enviAgent = GetComponent<ZombieEnviAgent>();
      player = GameObject.FindGameObjectWithTag(Tags.player).transform;
  }
  
  void Update ()
  {
    if (anim.GetCurrentAnimatorStateInfo(0).nameHash == hash.locomotionState)
      {
          // madeStep makes the clip play once each time the footstep curve rises above 0.5, and it
          // re-arms only after the curve drops below 0.5.
          if (!madeStep && anim.GetFloat(hash.footSteps) > 0.5f)
              {
                  audio.Play();
                  madeStep = true;
              }
          else if (anim.GetFloat(hash.footSteps) < 0.5f)
          {
              madeStep = false;
          }
      }
      else
      {
          audio.Stop();
      }
  }
  
  void OnEnable () {
    StartCoroutine (DecisionMaker());
    StartCoroutine (MakeDamage ());
  }
  void OnDisable () {
    StopAllCoroutines ();
  }
  
  IEnumerator DecisionMaker () {
    
    yield return 0;
    // A random first delay between 0 and updateRate spreads the zombies' path searches over
    // different frames.
    yield return new WaitForSeconds ( Random.Range(0f, updateRate) );
    while (true) {
      if (pause) {
        yield return 0;
        continue;
      }
      EnviNode nearestSaveField = null;
      foreach (EnviNode node in enviAgent.nodes) {
        if (node == null || node.dangerous) continue;
        // Keeps the non-dangerous scanned tile with the smallest squared distance from the
        // zombie's current tile.
        if (nearestSaveField == null || nearestSaveField.sqrDistance > node.sqrDistance)
          nearestSaveField = node;
      }
      
      //flüchten
      if (enviAgent.nodes[naviAgent.currentNode.index] != null  && enviAgent.nodes[naviAgent.currentNode.index].dangerous && nearestSaveField != null) {
        naviAgent.SetDestination(nearestSaveField.position);
      } else {
        // With a limit of 100, the search skips edges whose path cost exceeds 100, so routes
        // through danger tiles, which add 1000 each, are not used.
        naviAgent.SetDestination(player.position, 100);
      }
        
        
      yield return new WaitForSeconds (updateRate);
    }
  }
  
  IEnumerator MakeDamage () {
    while (true){
      if (pause) {
        yield return 0;
        continue;
      }
      
      if (Vector3.Distance(transform.position, player.position) < 0.75f) {
        player.gameObject.SendMessage ("TakeDamageByZombie", damage, SendMessageOptions.DontRequireReceiver);
        // After a hit it waits damageDelay; otherwise it checks again every half updateRate.
        yield return new WaitForSeconds (damageDelay);
      } else {
        yield return new WaitForSeconds (updateRate / 2);
      }
    }
  }
  
  public void Pause() {
    pause = true;
  }
  public void Resume() {
    pause = false;
  }
}
