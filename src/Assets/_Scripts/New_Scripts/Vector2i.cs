/*
 * A whole-number grid cell with vector arithmetic, a distance heuristic and value equality. Equals
 * and GetHashCode both follow ==, so equal cells work as dictionary keys.
 */
using UnityEngine;

// A cell of the path-finding grid.
public struct Vector2i
{
	public int x;
	public int y;

	public Vector2i(int x, int y)
	{
		this.x = x;
		this.y = y;
	}

	public static Vector2i zero
	{
		get
		{
			return new Vector2i(0, 0);
		}
	}

	public int sqrMagnitude
	{
		get
		{
			return x * x + y * y;
		}
	}

	// the path-finding heuristic: grid distance between two cells
	public static int ProduceDelta(Vector2i a, Vector2i b)
	{
		// Counts the steps along x plus the steps along y. For example, (1,2) and (4,0) give 3 + 2
		// = 5.
		return Mathf.Abs(a.x - b.x) + Mathf.Abs(a.y - b.y);
	}

	public static Vector2i operator +(Vector2i a, Vector2i b)
	{
		return new Vector2i(a.x + b.x, a.y + b.y);
	}

	public static Vector2i operator -(Vector2i a, Vector2i b)
	{
		return new Vector2i(a.x - b.x, a.y - b.y);
	}

	public static bool operator ==(Vector2i a, Vector2i b)
	{
		return a.x == b.x && a.y == b.y;
	}

	public static bool operator !=(Vector2i a, Vector2i b)
	{
		return !(a == b);
	}

	public override bool Equals(object other)
	{
		return other is Vector2i && this == (Vector2i)other;
	}

	public override int GetHashCode()
	{
		// Equal cells give equal hashes. For example, (1,0) gives 7919 and (0,1) gives 1.
		return x * 7919 + y;
	}
}
