/*
 * Builds a 17 by 11 field of navigation nodes one unit apart from the GameSetup reference
 * position, links orthogonal neighbours, and maps positions back to nodes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class NavigationGrid : MonoBehaviour
{
	#region References
	public NavigationNode[] nodeList = new NavigationNode[187];
	#endregion

	#region Properties
	GameSetup gameSetup;
	Transform grid;
	public IEnumerable<NavigationNode> nodes { get { return nodeList; } }
	#endregion

	#region Methods
	void Start()
	{
		gameSetup = GetComponent<GameSetup>();
		grid = new GameObject().transform;
		grid.name = "navigation_grid";
		for (int i = 0; i < 17; i++)
		{
			for (int j = 0; j < 11; j++)
			{
				var node = new GameObject();
				node.name = "node";
				node.transform.position = gameSetup.referencePosition + new Vector3(i, 0f, j);
				node.transform.parent = grid;
				var navigationNode = node.AddComponent<NavigationNode>();
				// The index is column-major, i * 11 + j: cell (2, 3) is 25 and cell (16, 10) is
				// 186.
				nodeList[i * 11 + j] = navigationNode;
				navigationNode.index = i * 11 + j;
				// Each new cell links only to its already built left and lower cells, and the link
				// runs both ways, so each adjacency is set once.
				SetNeighbors(navigationNode, i - 1, j);
				SetNeighbors(navigationNode, i, j - 1);
			}
		}
	}
	NavigationNode GetNote(int x, int y)
	{
		if (x < 0 || y < 0 || x > 16 || y > 10)
		{
			return null;
		}
		return nodeList[x * 11 + y];
	}
	void SetNeighbors(NavigationNode node, int x, int y)
	{
		var other = GetNote(x, y);
		if (other != null)
		{
			node.SetNeighbor(other);
			other.SetNeighbor(node);
		}
	}

	public NavigationNode GetNearestNode(Vector3 position)
	{
		position -= gameSetup.referencePosition;
		// Rounding then clamping sends out-of-grid positions to the nearest edge cell, for example
		// x = -3.2 to column 0.
		int x = Mathf.Clamp(Mathf.RoundToInt(position.x), 0, 16);
		int y = Mathf.Clamp(Mathf.RoundToInt(position.z), 0, 10);
		return GetNote(x, y);
	}
	#endregion
}
