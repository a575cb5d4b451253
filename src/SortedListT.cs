using System;
using System.Collections.Generic;

/// <summary>
/// A list kept in CompareTo order, smallest first, with a fixed capacity the caller keeps to.
/// </summary>
public class SortedList<T> where T : IComparable<T>
{
	private List<T> list;

	public SortedList(int capacity)
	{
		list = new List<T>(capacity);
		Capacity = capacity;
	}

	public int Capacity { get; private set; }

	public int Count
	{
		get { return list.Count; }
	}

	public T this[int index]
	{
		get { return list[index]; }
	}

	public void SortedInsert(T item)
	{
		int index = 0;
		while (index < list.Count && list[index].CompareTo(item) <= 0)
			index++;
		list.Insert(index, item);
	}

	public void RemoveAt(int index)
	{
		list.RemoveAt(index);
	}
}
