using System.Collections.Generic;
using UnityEngine;

public class PowerUpPoolerScript : MonoBehaviour
{
	public static PowerUpPoolerScript current;
	public GameObject slotPref;
	public float slotProb;
	public GameObject rangePref;
	public float rangeProb;
	public GameObject speedPref;
	public float speedProb;
	public GameObject timePref;
	public float timeProb;
	public int pooledAmount = 20;
	public bool willGrow = true;
	List<GameObject> pooledHealthObjects;
	List<GameObject> pooledSlotObjects;
	List<GameObject> pooledRangehObjects;
	List<GameObject> pooledSpeedObjects;
	List<GameObject> pooledTimeObjects;
	private Proportion[] proportions;
	/// <summary>
	/// Pools are built in Awake rather than Start, so GetRandomPowerUp is usable from other Start
	/// methods.
	/// </summary>
	void Awake()
	{
		current = this;
		pooledHealthObjects = new List<GameObject>();
		pooledSlotObjects = new List<GameObject>();
		pooledRangehObjects = new List<GameObject>();
		pooledSpeedObjects = new List<GameObject>();
		pooledTimeObjects = new List<GameObject>();
		// Each loop adds one instance to each of the four pools, so 20 gives 80 objects in total.
		for (int i = 0; i < pooledAmount; i++)
		{
			InstantiatePowerUp(ref pooledSlotObjects, slotPref);
			InstantiatePowerUp(ref pooledRangehObjects, rangePref);
			InstantiatePowerUp(ref pooledSpeedObjects, speedPref);
			InstantiatePowerUp(ref pooledTimeObjects, timePref);
		}

		// Order sets the slot ranges for the weighted pick: slot, range, speed, then time.
		proportions = new Proportion[]
		{
			new Proportion(){pool =pooledSlotObjects , prob = slotProb,pref =slotPref },
			new Proportion(){pool =pooledRangehObjects , prob = rangeProb,pref =rangePref },
			new Proportion(){pool =pooledSpeedObjects , prob = speedProb,pref = speedPref },
			new Proportion(){pool =pooledTimeObjects , prob = timeProb,pref =timePref },
		};
	}
	/// <summary>
	/// Picks a pool by weight, then returns a free object from it or grows it.
	/// </summary>
	public GameObject GetRandomPowerUp()
	{
		// The last entry takes what the weights leave over, so a pick is always made.
		Proportion prop = proportions[proportions.Length - 1];
		// With weights 0.4, 0.3, 0.2, 0.1 and r = 0.75: 0.75 is not below 0.4, so r becomes 0.35;
		// 0.35 is not below 0.3, so r becomes 0.05; 0.05 is below 0.2, so speed is chosen.
		float r = UnityEngine.Random.value;
		foreach(Proportion p in proportions)
		{
			if(r<p.prob)
			{
				prop = p;
				break;
			}
			r -= p.prob;
		}

		//if we find an unused object it will return it
		for (int i = 0; i < prop.pool.Count; i++)
		{
			if (!prop.pool[i].activeInHierarchy)
			{
				return prop.pool[i];
			}
		}
		//if we can allow it to grow, we add a new object to the pool.
		if (willGrow)
		{
			GameObject obj = (GameObject)Instantiate(prop.pref);
			prop.pool.Add(obj);
			return obj;
		}
		//if we don't find an unused object and we can't grow the count of the pool it will return null.
		return null;
	}
	public GameObject GetPooledSlot()
	{
		return GetPooledObject(ref pooledSlotObjects, slotPref);
	}
	public GameObject GetPooledRange()
	{
		return GetPooledObject(ref pooledRangehObjects, rangePref);
	}
	public GameObject GetPooledSpeed()
	{
		return GetPooledObject(ref pooledSpeedObjects, speedPref);
	}
	public GameObject GetPooledTime()
	{
		return GetPooledObject(ref pooledTimeObjects, timePref);
	}

	private GameObject GetPooledObject(ref List<GameObject> list,GameObject pref)
	{
		//if we find an unused object it will return it
		for (int i = 0; i < list.Count; i++)
		{
			if(!list[i].activeInHierarchy)
			{
				return list[i];
			}
		}
		//if we can allow it to grow, we add a new object to the pool.
		if(willGrow)
		{
			GameObject obj = (GameObject)Instantiate(pref);
			list.Add(obj);
			return obj;
		}
		//if we don't find an unused object and we can't grow the count of the pool it will return null.
		return null;
	}
	private GameObject InstantiatePowerUp(ref List<GameObject> list,GameObject pref)
	{
		GameObject obj = (GameObject)Instantiate(pref);
		obj.SetActive(false);
		// The PowerUp component is enabled on each pooled copy regardless of its state in the
		// prefab.
		obj.GetComponent<PowerUp>().enabled = true;
		list.Add(obj);
		return obj;
	}
	class Proportion
	{
		public float prob;
		public GameObject pref;
		public List<GameObject> pool;
	}
}
