/*
 * Rebuilds a zombie's map of reachable tiles every updateRate seconds. A recursive flood fill from
 * its current navigation node records each active connected tile with its squared distance. Tiles
 * in the cross-shaped blast range of every bomb are then marked dangerous. ZombiAgent reads this
 * map to pick safe tiles.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class ZombieEnviAgent : MonoBehaviour {
  public float updateRate;
  private GameSetupZombiMode gameSetup;
  private NavigationGrid navGrid;
  private NaviAgent naviAgent;
  private GameObject[] bots;
  
  private NaviGridList nodeCheck = new NaviGridList(); //Checkliste für schon bearbeitete Nodes
  
  public GridList<EnviNode> nodes = new GridList<EnviNode>();
  
  void Awake ()
  {
    navGrid = GameObject.FindGameObjectWithTag(Tags.gameController).GetComponent<NavigationGrid>();
    gameSetup = GameObject.FindGameObjectWithTag(Tags.gameController).GetComponent<GameSetupZombiMode>();
    naviAgent = GetComponent<NaviAgent>();
  }
  
  // Deactivation stops the coroutine, so a respawned zombie starts it again.
  void OnEnable () {
    StartCoroutine (UpdateMap ());
  }
  
  IEnumerator UpdateMap ()
  {
    while (true) {
      // Both lists are cleared on each pass, so tiles that are no longer reachable and old danger
      // marks drop out.
      nodeCheck.Clear();
      nodes.Clear();
      Scan(naviAgent.currentNode);
      
      GameObject[] bombObjects = GameObject.FindGameObjectsWithTag(Tags.bomb);
      foreach (GameObject go in bombObjects) {
        BombScript bomb = go.GetComponent<BombScript>();
        // Marks tiles along both axes from range tiles before the bomb to range tiles after it.
        for (int i = -bomb.range; i <= bomb.range; i++) {
          // The position is converted to grid-relative coordinates before the offset; the index
          // and null checks skip tiles that are off the grid or were not reached by the scan.
          Vector3 pos = gameSetup.AbsToRelativ(bomb.transform.position);
          pos.x += i;
          int index = GridList<EnviNode>.Vector3ToIndex(pos);
          if (index >= 0 && index < GridList<EnviNode>.Cap && nodes[index] != null) {
            nodes[index].dangerous = true;
          }
          
          pos = gameSetup.AbsToRelativ(bomb.transform.position);
          pos.z += i;
          index = GridList<EnviNode>.Vector3ToIndex(pos);
          if (index >= 0 && index < GridList<EnviNode>.Cap && nodes[index] != null) {
            nodes[index].dangerous = true;
          }
        }
      }
      
      yield return new WaitForSeconds (updateRate);
    }
  }
  
  void Scan(NavigationNode node) {
    // nodeCheck stops revisits, so each tile is added once even where neighbors link back to each
    // other.
    if (node == null || !node.isActive || nodeCheck.Contains(node)) return;
      
    // Distances are measured from the agent's current node, not from the node being visited.
    Vector3 ownNodePos = naviAgent.currentNode.transform.position;
      
    EnviNode enviNode = new EnviNode(){position = node.transform.position};
    enviNode.index = node.index;
    enviNode.sqrDistance = (enviNode.position - ownNodePos).sqrMagnitude;
    
    nodes.Add(enviNode);
    nodeCheck.Add(node);
    
    
    foreach (NavigationNode nav in node.neighbors) {
      if (nav == null) continue;
      Scan(nav);
    }
  }
}
