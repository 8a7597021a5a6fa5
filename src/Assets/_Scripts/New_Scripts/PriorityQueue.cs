using System.Collections.Generic;

// A binary heap kept in a list; NodeFactory orders it by path cost.
public abstract class PriorityQueue<T>
{
	protected List<T> data = new List<T>();

	public abstract int Count { get; }

	// restores the heap order from the item at index up to the root
	public abstract void UpdateItem(int index);

	public void Add(T item)
	{
		data.Add(item);
	}

	protected void swap(int a, int b)
	{
		T temp = data[a];
		data[a] = data[b];
		data[b] = temp;
	}
}
