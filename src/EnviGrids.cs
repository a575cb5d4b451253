/*
 * Fixed-size lookup tables keyed by a node's own index: GridList stores the per-cell EnviNode
 * records, and NaviGridList stores the navigation nodes a scan has already visited. Vector3ToIndex
 * maps a grid position into the same index space.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class GridList<T> : IEnumerable<T> where T : class, IGridNode
{
	public const int Cap = 187;
	private T[] list = new T[Cap];

	#region IEnumerable

	IEnumerator<T> IEnumerable<T>.GetEnumerator() 
	{
		// Yields all Cap slots, nulls included, so callers must skip empty cells.
		foreach (T item in list) {
			yield return item;
		}
	}
	
	System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
	{
		return list.GetEnumerator();
	}

	#endregion

	public T this[int index]
	{
		get
		{
			// Out-of-range reads are logged and return null instead of throwing.
			try
			{
				return list[index];
			}
			catch(Exception)
			{
				Debug.Log ("Error Index: " + index + "   " + list.Length + "    " + typeof(T));
				return null;
			}
		}
	}
	
	public void Add(T item)
	{
		list [item.index] = item;
	}
	
	public bool Contains(T item)
	{
		if (item == null)
			return false;

		return list [item.index] != null;
	}


	
	public void Clear()
	{
		for (int i = 0; i < list.Length; i++)
			list[i] = null;
	}

	public static int Vector3ToIndex(Vector3 vector3)
	{
		// Rounds x and z and weights x by 11: (3, 0, 4) maps to 3 * 11 + 4 = 37.
		return Mathf.RoundToInt (vector3.x) * 11 + Mathf.RoundToInt (vector3.z);
	}
}

public class NaviGridList
{
	private NavigationNode[] list = new NavigationNode[187];

	public NavigationNode this[int index]
	{
		get
		{
			return list[index];
		}
	}
	
	public void Add(NavigationNode node)
	{
		list [node.index] = node;
	}
	
	public bool Contains(NavigationNode node)
	{
		return node != null && list [node.index] != null;
	}
	
	public void Clear()
	{
		for (int i = 0; i < list.Length; i++)
			list[i] = null;
	}
}
