/*
 * Rebuilds, every updateRate seconds, a per-bot map of the cells the bot can reach. Scan
 * flood-fills from NaviAgent's current node, then live bombs mark their blast crosses dangerous
 * and power-ups mark their cells. BotAgent reads the resulting nodes list for its decisions, and
 * EnviNode carries the per-cell flags and squared distance.
 */
using UnityEngine;
using System.Collections;

public class EnviAgent : MonoBehaviour {
	public float updateRate;
	public bool debug = false;
	
	private GameSetupSingleplayer gameSetup;
	private NavigationGrid navGrid;
	private NaviAgent naviAgent;
	private BotAgent botAgent;
	private GameObject[] bots;

	private NaviGridList nodeCheck = new NaviGridList();
	public GridList<EnviNode> nodes = new GridList<EnviNode>();
	
	
	// Use this for initialization
	void Awake () {
		navGrid = GameObject.FindGameObjectWithTag("GameController").GetComponent<NavigationGrid>();
		gameSetup = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameSetupSingleplayer> ();
		naviAgent = GetComponent<NaviAgent> ();
		botAgent = GetComponent<BotAgent> ();

	}

	void OnDrawGizmos() 
	{
		if (!debug)
			return;
		
		foreach (var node in nodes) 
		{
			Color color = Color.white;
			if(node == null)
			{
				continue;
			}
			if(node.dangerous)
				color = Color.red;
			else if(node.dangerousByOwnBomb)
				color = Color.black;
			else if(node.bombSpot)
				color = Color.blue;
			else if(node.powerUp)
				color = Color.yellow;

			Gizmos.color = color;
			Gizmos.DrawCube(node.position, new Vector3(1, 0.1f, 1));
		}
	}
	
	IEnumerator Start () 
	{
		while (true) {
				// Both lists are emptied on each pass, so flags from the previous scan never carry
				// over.
				nodeCheck.Clear();
				nodes.Clear();
			
			GameObject player = GameObject.FindGameObjectWithTag("Player");
			bots = GameObject.FindGameObjectsWithTag("Bot");
			// Replacing this bot with the player leaves bots holding every opponent, which Scan
			// uses to flag cells near them as bomb spots.
			for (int i = 0; i < bots.Length; i++) 
			{
				if(bots[i] == gameObject)
					bots[i] = player;
			}

			Scan (naviAgent.currentNode);
			
			GameObject[] bombObjects = GameObject.FindGameObjectsWithTag("Bomb");
			foreach (GameObject bombObject in bombObjects) 
			{
				BombScript bomb = bombObject.GetComponent<BombScript>();
				// Cells from -range to +range along x and along z around each bomb are marked; the
				// index check skips cells off the grid or not reached by Scan. With range 2, up to
				// five cells per axis are marked.
				for (int i = -bomb.range; i <= bomb.range; i++) 
				{
					Vector3 position = gameSetup.AbsToRelativ(bomb.transform.position);
					position.x += i;
					int index = GridList<EnviNode>.Vector3ToIndex (position);
					if(index >= 0 && index < GridList<EnviNode>.Cap && nodes[index] != null)
						nodes[index].dangerous = true;
					position = gameSetup.AbsToRelativ(bomb.transform.position);
					position.z += i;
					index = GridList<EnviNode>.Vector3ToIndex (position);
					if(index >= 0 && index < GridList<EnviNode>.Cap && nodes[index] != null)
						nodes[index].dangerous = true;
				}
			}
			
			GameObject[] powerUps = GameObject.FindGameObjectsWithTag("PowerUp");
			foreach (GameObject powerUp in powerUps) 
			{
				// An off-grid index makes the GridList indexer log and return null, so such
				// power-ups are skipped.
				EnviNode node = nodes[GridList<EnviNode>.Vector3ToIndex(gameSetup.AbsToRelativ(powerUp.transform.position))];
				if(node != null)
					node.powerUp = true;
			}
			yield return new WaitForSeconds (updateRate);
		}
	}

	void Scan(NavigationNode node)
	{
		// Recursive depth-first walk; nodeCheck stops revisits, and inactive nodes are neither
		// recorded nor expanded.
		if(node == null || !node.isActive || nodeCheck.Contains(node))
			return;

		Vector3 botPosition = naviAgent.currentNode.transform.position;
		EnviNode enviNode = new EnviNode
		{
			position = node.transform.position
		};
		enviNode.index = node.index;
		enviNode.sqrDistance = (enviNode.position - botPosition).sqrMagnitude;
		nodes.Add(enviNode);
		nodeCheck.Add(node);

		if(!enviNode.dangerousByOwnBomb)
		{
			float zDis = Mathf.Abs(botPosition.z - enviNode.position.z);
			float xDis = Mathf.Abs(botPosition.x - enviNode.position.x);
			// A cell lies in the bot's own blast line when it is in the same row or column within
			// range, ignoring walls; with range 1, the neighbor one step along x is flagged.
			if (  (zDis < 0.5f && xDis <= botAgent.range)
			     	|| (xDis < 0.5f && zDis <= botAgent.range) )
			{
				enviNode.dangerousByOwnBomb = true;
			}
		}
		
		foreach (NavigationNode neighbor in node.neighbors) 
		{
			if(neighbor == null)
				continue;
			

			else if(!neighbor.isActive && neighbor.box.tag == "DestructibleBox")
			{
				// A destructible box next to this cell makes it a bomb spot, and the box cell
				// itself is not scanned.
				enviNode.bombSpot = true;
				// don't scan further
			}
			else
				Scan(neighbor);
		}
		
		// can place a bomb here
		
		if (!enviNode.bombSpot && botAgent.CanPlaceBomb ()) 
		{
			// The cell is also a bomb spot when any opponent is within range plus half a cell of
			// it, by straight-line distance.
			foreach (GameObject bot in bots) 
			{
				if(bot != null && Vector3.Distance (bot.transform.position, enviNode.position) <= botAgent.range + 0.5f)
				{
					enviNode.bombSpot = true;
					break;
				}
			}
		}
	}
}
public class EnviNode : IGridNode
{
	public int index {get; set;}
	public Vector3 position;
	public bool powerUp = false;
	public bool bombSpot = false;
	public bool dangerous = false;	
	public bool dangerousByOwnBomb = false;
	public float sqrDistance = 0;
}
