/*
 * Marks one grid cell blocked while the last box that entered its trigger stays active, and holds
 * up to four neighbour links.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class NavigationNode : MonoBehaviour
{
	#region References
	public bool test;
    public int index;
	NavigationNode[] _neighbors = new NavigationNode[4];
	#endregion

	#region Properties
	public bool isActive
	{
		get
		{
			// test just mirrors the latest isActive result.
			test = box == null || !box.activeInHierarchy;
			return box == null || !box.activeInHierarchy;
		}
	}
	public GameObject box { get; private set; }
	public IEnumerable<NavigationNode> neighbors { get { return _neighbors; } }
	#endregion

	#region Methods
	void Awake()
	{
		tag = "Node";
		var collider = gameObject.AddComponent<SphereCollider>();
		collider.radius = 0.1f;
		collider.center = new Vector3(0f, 0.5f, 0f);
		// A small trigger half a unit up lets box colliders announce themselves through
		// OnTriggerEnter.
		collider.isTrigger = true;
	}
	void OnTriggerEnter(Collider other)
	{
		if (other.tag == "DestructibleBox" || other.tag == "UndestructibleBox")
		{
            box = other.gameObject;
		}
	}

	public void SetNeighbor(NavigationNode node)
	{
		for (int i = 0; i < _neighbors.Length; i++)
		{
			// Takes the first free of the four slots; any further links are ignored.
			if (_neighbors[i] == null)
			{
				_neighbors[i] = node;
				break;
			}
		}
	}
	#endregion
}
