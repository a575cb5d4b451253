using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Enemy path follower: the search runs backwards from the destination, so each node's predecessor
/// is the next step toward the destination.
/// </summary>
public class NaviAgent : MonoBehaviour, IPauseable {
  public float turnSmoothing = 15f;
  public float moveSpeed = 3.5f;
  public float speedDampTime = 0.1f;
  public float minDist = 0.25f;
  
  private Animator anim;
  private HashIDs hash;
  
  private bool madeStep = false;
  
  private EnviAgent enviAgent;
  private SortedList searchList = new SortedList();
  private NodeGridList nodeList = new NodeGridList();
  private Dictionary<NavigationNode, NavigationNode> predecessorList = new Dictionary<NavigationNode, NavigationNode>();
  private NavigationGrid navGrid;
  private Vector3 destination;
  
  private Vector3 targetPos;
  
  public NavigationNode destNode {get; private set;}
  public NavigationNode currentNode {get; private set;}
  
  void Awake ()
  {
      navGrid  = GameObject.FindGameObjectWithTag(Tags.gameController).GetComponent<NavigationGrid>();
      enviAgent = GetComponent<EnviAgent>();
      anim = GetComponent<Animator>();
      hash = GameObject.FindGameObjectWithTag(Tags.gameController).GetComponent<HashIDs>();
  }
  
  private bool pause = false;
  void FixedUpdate ()
  {
    if (pause) {
      MovementManagement(0f, 0f);
      return;
    }
    // No movement until a node trigger has set currentNode.
    if (currentNode == null) return;
      
    NavigationNode pred;
    // Steer toward the predecessor of the current node; if there is none, keep the last target.
    predecessorList.TryGetValue(currentNode, out pred);
    if (pred != null)
      targetPos = pred.transform.position;
      
      
    Vector3 direction = targetPos - transform.position;
    direction.y = 0f;
    // Inside minDist the agent stops, so it does not jitter around the node centre.
    if (direction.sqrMagnitude > minDist * minDist) {
      direction.Normalize();
    } else {
      direction = Vector3.zero;
    }
    
    MovementManagement(direction.x, direction.z);
  }
  
  void MovementManagement (float horizontal, float vertical)
  {
      // If there is some axis input...
      if(horizontal != 0f || vertical != 0f)
      {
          // ... set the players rotation and set the speed parameter to moveSpeed.
          Rotating(horizontal, vertical);
          anim.SetFloat(hash.speedFloat, moveSpeed, speedDampTime, Time.deltaTime);
      }
      // Otherwise...
      else
          // ... set the speed parameter to 0.
          anim.SetFloat(hash.speedFloat, 0f);
  }
  
  void Rotating (float horizontal, float vertical)
  {
      // Create a new vector of the horizontal and vertical inputs.
      Vector3 targetDirection = new Vector3(horizontal, 0f, vertical);
      
      // Smoothly rotate towards the target direction.
      if (targetDirection == Vector3.zero) return;
      Quaternion targetRotation = Quaternion.LookRotation(targetDirection, Vector3.up);
      
      Quaternion newRotation = Quaternion.Lerp(rigidbody.rotation, targetRotation, turnSmoothing * Time.deltaTime);
      rigidbody.MoveRotation(newRotation);
  }
  
  
  void OnFoodStep ()
  {
      audio.Play();
  }
  
  void AudioManagement ()
  {
      // If the player is in the correct state...
      if (anim.GetCurrentAnimatorStateInfo(0).nameHash == hash.locomotionState)
      {
          // ... and if the footsteps are played and yet the sound hasn't been played and the player is moving...
          if(!madeStep && anim.GetFloat(hash.footSteps) > 0.5f)
              {
                  // ... play the footstep audio clip and set madeFootstep to true.
                  audio.Play();
                  madeStep = true;
              }
          // Otherwise, if the footsteps aren't played, set madeFootstep to false.
          else if(anim.GetFloat(hash.footSteps) < 0.5f)
          {
              madeStep = false;
          }
      }
      else
      {
          // If the player isn't in the correct state, the player isn't making a noise.
          audio.Stop();
      }
  }
  
  void OnDisable ()
  {
      MovementManagement(0f, 0f);
  }
  
  
  private void DrawPath(NavigationNode node, int counter)
  {
    // Stops after 187 steps so a predecessor cycle cannot recurse forever.
    if (node == null || counter > 187) return;
    NavigationNode pred;
    if (predecessorList.TryGetValue(node, out pred))
    {
      Debug.DrawLine(node.transform.position + Vector3.up * 2, pred.transform.position + Vector3.up * 2);
      DrawPath(pred, counter + 1);
    }
  }
  
  void OnTriggerEnter(Collider other) {
    if (other.tag == Tags.node) {
      currentNode = other.GetComponent<NavigationNode>();
    }
  }
  
  /// <summary>
  /// Search starts at the node nearest the destination and stops once the agent's current node is
  /// taken from the list; maxCosts of -1 means no limit.
  /// </summary>
  public void SetDestination(Vector3 position, float maxCosts = -1) {
    destination = position;
    destNode = navGrid.GetNearestNode(destination);
    
    InitSearch();
    
    int count = 0;
    
    while (searchList.Count > 0) {
      // searchList is kept sorted by cost, so index 0 is the cheapest open node.
      Node node = (Node) searchList[0];
      
      //target found
      if (node.navNode == currentNode) break;

      foreach (NavigationNode neighbor in node.navNode.neighbors) {
        if (neighbor == null || !neighbor.isActive) continue;
          
        //comparing costs to get the least expensive
        Node neighborNode = nodeList[neighbor.index];
        
        // Edge cost is 1 plus the environment penalty; a danger tile adds 1000, so paths avoid
        // bombed tiles unless there is no other way.
        // pathCost drops the straight-line distance term to compare only path cost against
        // maxCosts, e.g. cost 5.0 with distance 2.0 gives 3 + 1 + penalty.
        float pathCost = node.costs - (transform.position - node.navNode.transform.position).magnitude + 1f + CalcNodeAditionalCost(neighborNode);
        // Adds the neighbor's straight-line distance to the agent as a heuristic, so nodes
        // nearer the agent sort first; the cost the neighbor would get is compared with the one it has.
        float costs = pathCost + (transform.position - neighbor.transform.position).magnitude;
        if (costs < neighborNode.costs) {
          if (maxCosts > -1 && pathCost > maxCosts) continue;
          
          neighborNode.costs = costs;
          predecessorList[neighbor] = node.navNode;
        }
      }

      // Removing after expansion closes the node; expanding again would only repeat the same edge
      // checks.
      searchList.Remove(node);
      count++;
    }
  }
  
  /// <summary>
  /// Returns int.MaxValue for nodes the environment scan did not reach, which makes them never
  /// cheaper than an unvisited node.
  /// </summary>
  private int CalcNodeAditionalCost(Node node) {
    if (enviAgent == null) return 0;
    EnviNode eNode = enviAgent.nodes[node.navNode.index];
    if (eNode == null) return int.MaxValue;
    
    int result = 0;
    
    if (eNode.dangerous) {
      result += 1000;
    } else if (!eNode.powerUp) {
      result++;
    }
    
    return result;
  }
  
  private void InitSearch() {
    predecessorList.Clear();
    searchList.Clear();
    nodeList.Clear();
    
    foreach (NavigationNode node in navGrid.nodeList) {
      if (node.isActive) {
        // Only the destination starts at cost 0; all others start at int.MaxValue and sit unsorted
        // until their cost is set.
        Node sortedNode = new Node(node, node == destNode ? 0 : int.MaxValue);
        if (sortedNode.costs == 0) {
          searchList.SortedInsert(sortedNode);
        } else {
          searchList.FastAdd(sortedNode);
        }
        
        nodeList.Add(sortedNode);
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


/// <summary>
/// Search entry whose cost setter raises events before and after each change.
/// </summary>
public class Node : IGridNode {
  private float _costs;
  
  public event EventHandler ValueChainged;
  public event EventHandler ValueChainging;
  public NavigationNode navNode { get; set; }
  public int index { get { return navNode.index; } set { navNode.index = value; } }
  public float costs { 
    get {
      return _costs;
    } set {
      if (ValueChainging != null) ValueChainging(this, EventArgs.Empty);
      _costs = value;
      if (ValueChainged != null) ValueChainged(this, EventArgs.Empty);
    }
  }
  
  public Node(NavigationNode nav, float cost) {
    navNode = nav;
    _costs = cost;
  }
}

/// <summary>
/// Fixed-size array indexed by the grid index of each node, so lookups need no search.
/// </summary>
public class NodeGridList {
  private Node[] list = new Node[GridList<Node>.Cap];
  
  public Node this[int index] {
    get { return list[index]; }
  }
  
  
  public void Add(Node node) {
    list[node.navNode.index] = node;
  }
  
  public void Clear() {
    for (int i = 0; i < list.Length; i++) {
      list[i] = null;
    }
  }
}
