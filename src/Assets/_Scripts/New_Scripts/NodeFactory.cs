using UnityEngine;
using System.Collections.Generic;//needed for lists and queues
/// <summary>
/// Binary min-heap ordered by f. Node objects are pooled in node and handed out in order until the
/// next Reset.
/// </summary>
public class NodeFactory : PriorityQueue<NodeFactory.Node>
{
	public List<Node> node; // store all nodes so that we can recycle the old ones after resetting
	public static int ERR = 0;
	int _nextNode;//for when I learn how to phase out the old nodes instead of throwing them out
	public NodeFactory()
	{
		//factory doesn't serve much purpose at the moment, but I got ahead of myself a little

	}
	public Node getNode()
	{
		// The pool grows only once every pooled node is in use. node is null until Reset runs, so
		// Reset must come before the first Enqueue.
		if (_nextNode >= node.Count)
		{
			node.Add(new Node());
		}
		_nextNode++;
		return node[_nextNode - 1];
	}
	public Node Enqueue(Vector2i pos, Node _ret, int costToGetTo)
	{
		Node temp = getNode();
		temp.Reinit(pos, _ret, costToGetTo);
		Add(temp);
		// Sifts up from the last index, where the new item is expected to sit.
		UpdateItem(Count - 1);
		return temp;
	}
	public Node Dequeue()
	{
		// An empty heap only logs here; the data[0] read below then throws.
		if (data.Count == 0)
		{
			Debug.LogError("NO items  to deque");
		}
		// The last item replaces the root and is removed before moveDown, so li there matches the
		// new count. With one item the heap just becomes empty.
		int li = data.Count - 1;
		Node frontItem = data[0];
		data[0] = data[li];
		data.RemoveAt(li);

		moveDown();
		return frontItem;
	}
	public override void UpdateItem(int ci)
	{
		while (ci > 0)
		{
			int pi = (ci - 1) / 2;
			Node p = data[ci];
			// Equal f stops the climb, so a tie never displaces a parent.
			if (p.CompareTo(data[pi]) >= 0)
				break;
			swap(pi, ci);
			ci = pi;
		}
	}

	void moveDown()
	{
		int li = data.Count - 1;
		int pi = 0;
		while (true)
		{
			int ci = pi * 2 + 1;
			if (ci > li) break;
			int rc = ci + 1;
			Node child;
			if (rc <= li)
			{  // if there is a rc (ci + 1), and it is smaller than left child, use the rc instead
				child = data[rc];
				bool ad = child.CompareTo(data[ci]) < 0;
				if (ad)
				{
					ci = rc;
				}
			}
			// The parent moves down only while it is strictly greater than its smaller child.
			bool lt = data[pi].CompareTo(data[ci]) > 0;
			if (!lt) break;
			swap(pi, ci);
			pi = ci;
		}
	}
	/// <summary>
	/// Pooled nodes are kept but flagged dirty, so their cached h and f are thrown away. Reinit
	/// does not clear those caches itself.
	/// </summary>
	public void Reset()
	{
		
		if (node == null)
		{
			node = new List<Node>();
		}
		_nextNode = 0;
		data = new List<Node>();

		for (int i = 0; i < node.Count; i++)
		{
			node[i].flagDirty();
		}
	}
	public override int Count{
		get{
			return data.Count;
		}
	}
	public class Node : System.IComparable<Node>
	{
		public static Vector2i goal;
		public Vector2i pos;
		public Node returnPath;
		int _g;
		/// <summary>
		/// -1 means not yet computed. Once set, h and f stay cached until flagDirty, even if goal
		/// or pos changes.
		/// </summary>
		int _h = -1;
		int _f = -1;
		public bool dirtyBit = true;
		public int count = 0;//for even more efficient substitution
		public Node(Vector2i pos, Node _ret, int costToGetTo)
		{
			Reinit(pos, _ret, costToGetTo);
		}
		public Node()
		{
			dirtyBit = true;
		}
		public int CompareTo(Node other)
		{
			return f.CompareTo(other.f);
		}
		public int g
		{
			get
			{
				return _g;
			}
		}
		public int h
		{
			get
			{
				if (_h == -1)
				{
					_h = (Vector2i.ProduceDelta(goal, pos));
				}
				return _h;
			}
		}
		public int f
		{
			get
			{
				// A dirty read only warns; f is still computed and returned.
				if (dirtyBit)
				{
					WarnDirtyAccess();
				}
				if (_f == -1)
				{
					_f = g + h;
				}
				return _f;
			}
		}
		public void WarnDirtyAccess()
		{
			// ERR counts every dirty read across all nodes but logs only the first one.
			if (ERR++ == 0)
				Debug.Log("access dirty node");
		}
		public void flagDirty()
		{
			_h = -1;
			_f = -1;
			dirtyBit = true;
		}
		public void Reinit(Vector2i pos, Node _ret, int costToGetTo)
		{
			this.pos = pos;
			_g = costToGetTo;
			returnPath = _ret;
			// Marks the node clean without resetting _h or _f. Nodes made by the constructor start
			// at -1; pooled ones rely on Reset having called flagDirty.
			dirtyBit = false;
		}
	}
}
