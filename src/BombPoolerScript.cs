using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Each character's own pool of bombs. It is filled in Awake, so other scripts can count the bombs
/// from their Start on, and every bomb knows its owner for its skin.
/// </summary>
public class BombPoolerScript : MonoBehaviour
{
	public GameObject pooledObject;
	public int pooledAmount = 5;
	public bool willGrow = true;
	public List<GameObject> pooledObjects;

	void Awake()
	{
		pooledObjects = new List<GameObject>();
		for (int i = 0; i < pooledAmount; i++)
		{
			CreateBomb();
		}
	}

	/// <summary>
	/// An inactive bomb counts as free; a caller claims it by activating it.
	/// </summary>
	public GameObject GetPooledObject()
	{
		for (int i = 0; i < pooledObjects.Count; i++)
		{
			if (!pooledObjects[i].activeInHierarchy)
			{
				return pooledObjects[i];
			}
		}
		if (willGrow)
		{
			return CreateBomb();
		}
		return null;
	}

	public List<GameObject> GetPooledObjects()
	{
		return pooledObjects;
	}

	GameObject CreateBomb()
	{
		GameObject obj = (GameObject)Instantiate(pooledObject);
		obj.SetActive(false);
		BombSkins skins = obj.GetComponent<BombSkins>();
		skins.owner = gameObject;
		skins.Setup();
		pooledObjects.Add(obj);
		return obj;
	}
}
