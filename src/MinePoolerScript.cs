using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Pool of inactive mine instances that is shared through the static current reference.
/// </summary>
public class MinePoolerScript : MonoBehaviour
{
	public static MinePoolerScript current;
	public GameObject pooledObject;
	public int pooledAmount = 20;
	public bool willGrow = true;
	List<GameObject> pooledObjects;

	void Awake()
	{
		// The last instance to wake becomes current, so only one pooler should exist in a scene.
		current = this;
	}
	// Use this for initialization
	void Start()
	{
		pooledObjects = new List<GameObject>();
		for (int i = 0; i < pooledAmount; i++)
		{
			GameObject obj = (GameObject)Instantiate(pooledObject);
			obj.SetActive(false);
			pooledObjects.Add(obj);
		}
	}
	public GameObject GetPooledObject()
	{
		//if we find an unused object it will return it
		for (int i = 0; i < pooledObjects.Count; i++)
		{
			// Inactive objects count as free, so callers release an object by deactivating it.
			if (!pooledObjects[i].activeInHierarchy)
			{
				return pooledObjects[i];
			}
		}
		//if we can allow it to grow, we add a new object to the pool.
		if (willGrow)
		{
			// A grown object is not deactivated, so it stays claimed until the caller deactivates
			// it.
			GameObject obj = (GameObject)Instantiate(pooledObject);
			pooledObjects.Add(obj);
			return obj;
		}
		//if we don't find an unused object and we can't grow the count of the pool it will return null.
		return null;
	}
}
