using System;
using System.Collections.Generic;

/// <summary>
/// NaviAgent's open list, cheapest node first. A listed node whose costs change is taken out
/// before the change and put back in its place after it.
/// </summary>
public class SortedList
{
	private List<Node> list = new List<Node>();

	public int Count
	{
		get { return list.Count; }
	}

	public object this[int index]
	{
		get { return list[index]; }
	}

	public void SortedInsert(Node node)
	{
		Insert(node);
		Subscribe(node);
	}

	/// <summary>
	/// Appends without sorting, for nodes that cost no less than any listed one (int.MaxValue).
	/// </summary>
	public void FastAdd(Node node)
	{
		list.Add(node);
		Subscribe(node);
	}

	public void Remove(Node node)
	{
		node.ValueChainging -= OnValueChainging;
		node.ValueChainged -= OnValueChainged;
		list.Remove(node);
	}

	public void Clear()
	{
		foreach (Node node in list)
		{
			node.ValueChainging -= OnValueChainging;
			node.ValueChainged -= OnValueChainged;
		}
		list.Clear();
	}

	private void Subscribe(Node node)
	{
		node.ValueChainging += OnValueChainging;
		node.ValueChainged += OnValueChainged;
	}

	// Behind any node of equal costs, so equal nodes keep the order they came in.
	private void Insert(Node node)
	{
		int low = 0;
		int high = list.Count;
		while (low < high)
		{
			int mid = (low + high) / 2;
			if (list[mid].costs <= node.costs)
				low = mid + 1;
			else
				high = mid;
		}
		list.Insert(low, node);
	}

	private void OnValueChainging(object sender, EventArgs e)
	{
		list.Remove((Node)sender);
	}

	private void OnValueChainged(object sender, EventArgs e)
	{
		Insert((Node)sender);
	}
}
