using UnityEngine;
using System.Collections.Generic;

#region pathfinding
public class PathFinding : MonoBehaviour
{
	/// <summary>
	/// Cell codes stored in spotFlagsArray. In stateFlag the code uses 0 for unseen, 1 for queued
	/// and 2 for expanded.
	/// </summary>
	public const int GAP = 0, OPENFLOOR = 1, CLOSEDFLOOR = 2, OBSTACLE = 3, DESTRUCTABLE = 4, FENCE = 5;
	public List<Vector3> troopSpawns = new List<Vector3>();
	List<Vector2i> defLocations = new List<Vector2i>();
	static public PathFinding Controller;
	List<Vector3> oldPath = new List<Vector3>();
	Vector2i lastGoal = Vector2i.zero;
	Vector3 firstStart = Vector3.zero;
	static public bool lastPathInvalid = true;
	static public Vector2i bottomLeft;//This is the corner of the array (lowest x,y values)
	int[,] spotFlagsArray;//defines locations of obsticles and open spaces, doesn't chage.
	int[,] stateFlag;//Open, closed, or iffy spaces. Iffy means we allow movements there because it might be better, but we'll use it as a last resort.
	static public int width, height;
	NodeFactory workingList;
	void Start()
	{
		// GetPath, Reclaim and NearObject callers go through this static Controller, so they need
		// Start to have run.
		Controller = this;
	}

	public void ClearAll()
	{
		defLocations.Clear();
		troopSpawns.Clear();
		lastPathInvalid = true;
		firstStart = Vector3.zero;
		lastGoal = Vector2i.zero;
		oldPath.Clear();
		neigh_count = 0;
		spotFlagsArray = null;//defines locations of obsticles and open spaces, doesn't chage.
		stateFlag = null;//Open, closed, or iffy spaces. Iffy means we allow movements there because it might be better, but we'll use it as a last resort.
		nx = null;
		ny = null;
		// The new factory has a null pool until Reset, which SpiralPathUntilDefense calls before
		// its first Enqueue.
		workingList = new NodeFactory();
	}

	public void FindDimensions(List<PathNode> nodes)
	{
		// Sentinels limit node locations to within ±999. An empty list leaves width negative and
		// the allocation below throws.
		int xmin = 999;
		int xmax = -999;
		int ymax = -999;
		int ymin = 999;

		foreach (PathNode node in nodes)
		{
			if (node.location.x > xmax)
				xmax = (int)node.location.x;
			if (node.location.x < xmin)
				xmin = (int) node.location.x;

			if (node.location.y > ymax)
				ymax = (int)node.location.y;
			if (node.location.y < ymin)
				ymin = (int)node.location.y;
		}
		// Each PathNode covers 6×6 one-unit cells. With x from -2 to 3, width is 36 and
		// bottomLeft.x is -12.
		width = (xmax - xmin + 1) * 6;
		height = (ymax - ymin + 1) * 6;
		spotFlagsArray = new int[width, height];
		bottomLeft = new Vector2i(xmin * 6, ymin * 6);
	}
	/// <summary>
	/// Needs FindDimensions first for width, height, bottomLeft and the array.
	/// </summary>
	public void SettleGrounds(List<PathNode> nodes)
	{
		defLocations = new List<Vector2i>();
		for (int i = 0; i < width; i++)
		{
			for (int j = 0; j < height; j++)
			{
				spotFlagsArray[i, j] = GAP;
			}
		}

		//Fill it with what should be there
		foreach (PathNode node in nodes)
		{
			for (int i = 0; i < 6; i++)
			{
				for (int j = 0; j < 6; j++)
				{
					int ax = (int)node.location.x * 6 + i - bottomLeft.x;
					int ay = (int)node.location.y * 6 + j - bottomLeft.y;
					Vector3 coordcenter = new Vector3(ax + bottomLeft.x, 0, ay + bottomLeft.y);

					// Check order sets precedence: OBSTACLE beats DESTRUCTABLE, which beats FENCE.
					// Only cells that hit none of the three take their type from nodeType.
					if (Physics.CheckSphere(coordcenter, .3f, 512))
					{
						spotFlagsArray[ax, ay] = OBSTACLE;
						Debug.DrawLine(coordcenter, coordcenter + (Vector3.up * 4), Color.red, 1000);
						continue;
					}
					else if (Physics.CheckSphere(coordcenter, .3f, 1024))
					{
						spotFlagsArray[ax, ay] = DESTRUCTABLE;
						// These cells are the candidates GetGoal picks from.
						defLocations.Add(new Vector2i(ax, ay));
						continue;
					}
					else if (Physics.CheckSphere(coordcenter, .3f, 65536))
					{
						spotFlagsArray[ax, ay] = FENCE;
						continue;
					}
					switch (node.nodeType)
					{
						case NodeType.Castle:
						case NodeType.Defensive:
							spotFlagsArray[ax, ay] = CLOSEDFLOOR;
							break;

						case NodeType.Empty:
							spotFlagsArray[ax, ay] = OPENFLOOR;
							break;
						case NodeType.Lobby:
							spotFlagsArray[ax, ay] = OPENFLOOR;
							// Each unblocked lobby cell becomes its own spawn point, up to 36 per
							// node.
							troopSpawns.Add(coordcenter);
							break;
						// Gap cells keep the GAP value written by the clearing loop.
						case NodeType.Gap:
							break;
						default:
							spotFlagsArray[ax, ay] = OPENFLOOR;

							break;
					}
				}
			}
		}
	}

	public Vector3 GetTroopSpot(Vector3 near = default(Vector3), float nearDistance = 100)
	{
		// An empty troopSpawns makes the index read throw. Otherwise it returns within 12 picks:
		// at most 6 blocked picks are skipped, then at most 5 picks beyond nearDistance.
		int shoddy = 5;
		int tries = 0;
		while (true)
		{
			int idx = Random.Range(0, troopSpawns.Count);
			Vector3 attempt = troopSpawns[idx];
			if (tries <= 5 && Physics.CheckSphere(attempt, .3f, 18432))
			{
				tries++;
				continue;
			}
			// A near of exactly the origin counts as "no preference".
			if (near == default(Vector3)
				|| shoddy <= 0
				|| Vector3.Distance(attempt, near) <= nearDistance)
			{
				return attempt;
			}
			else
			{
				shoddy--;
			}
		}
	}

	public static List<Vector3> GetPath(Vector3 eggStart)
	{
		
		// Rounds x and z to whole cells and drops height.
		Vector3 newStart = new Vector3(Mathf.Round(eggStart.x), 0, Mathf.Round(eggStart.z));
		return Controller.SpiralPathUntilDefense(newStart);
	}

	public List<Vector3> SpiralPathUntilDefense(Vector3 start, int typeOfTarget = DESTRUCTABLE, Vector3 end = default(Vector3))
	{
		
		stateFlag = new int[width, height];

		Vector2i endin;
		Vector2i startin = findLocation(start);
		// An end at the origin means "none given", so the nearest DESTRUCTABLE cell becomes the
		// goal.
		if (Equals(end, default(Vector3)))
		{
			endin = GetGoal(startin);
		}
		else
		{
			endin = findLocation(end);
		}
		// Reuses the cached path for the same goal while start stays within √3 ≈ 1.73 units of the
		// start that produced it. A copy is returned so callers cannot alter oldPath.
		if (!lastPathInvalid && oldPath.Count > 0 && endin == lastGoal && (start - firstStart).sqrMagnitude <= 3)
		{
			return new List<Vector3>(oldPath);
		}
		lastGoal = endin;
		firstStart = start;

		// The static goal must be set before any node reads h in this search.
		NodeFactory.Node.goal = endin;
		workingList.Reset();
		NodeFactory.Node firstAdd = workingList.Enqueue(startin,null,0);
		while (workingList.Count > 0)
		{
			NodeFactory.Node nextr = PopBest(workingList, endin);

			// A start outside the grid exits here and ends with an empty path.
			if (nextr.pos.x >= 0 && nextr.pos.x < width && nextr.pos.y >= 0 && nextr.pos.y < height)
				stateFlag[nextr.pos.x, nextr.pos.y] = 2;//remove it and make it closed
			else // end of the end, never should come up. If it does it breaks, should probably throw an exception instead of giving next r null
			{
				break;
			}
			Neighbors(nextr.pos);

			int x, y;
			for (int i = 0; i < neigh_count; i++)
			{
				//impossible to found temporary node with invalid return path, I don't thin we'll need to check for null here.
				x = nx[i];
				y = ny[i];
				// Cells already queued (1) or expanded (2) are skipped, so each cell is enqueued
				// at most once.
				if (stateFlag[x, y] == 0)//if its not in the closed set
				{
					//IF its the tile we want
					if (spotFlagsArray[x, y] == typeOfTarget)
					{
						oldPath = backTrace(new NodeFactory.Node(new Vector2i(x, y), nextr, nextr.g + 1), firstAdd.pos, typeOfTarget);
						if (oldPath.Count > 0)
						{
							lastPathInvalid = false;
						}
						else
						{
							lastPathInvalid = true;
						}
						return new List<Vector3>(oldPath);
					}
					//is spot free? if iffy space, allow but for different reasons and flag as open due to the areas empty
					if (spotFlagsArray[x, y] == PathFinding.OPENFLOOR || spotFlagsArray[x, y] == PathFinding.CLOSEDFLOOR)
					{
						stateFlag[x, y] = 1;//it isn't open, but we treat it as such at this point because its an option
						workingList.Enqueue(new Vector2i(x, y), nextr, nextr.g + 1);
					}
				}
			}
		}
		Debug.Log("No path found, probably hovering over the air");
		lastPathInvalid = true;
		return new List<Vector3>();
	}
	List<Vector3> backTrace(NodeFactory.Node node,Vector2i start, int typeOfTarget)
	{
		List<Vector2i> tilesBackwards = new List<Vector2i>();
		List<Vector3> getbackhere = new List<Vector3>();
		//construct path if there is one. DOn't if there isn't
		NodeFactory.Node tempFound = node;
		// Caps the walk at 102 tiles. Past that, the start end of the path is dropped.
		int sec = 100;
		while ((tempFound.pos - start).sqrMagnitude >.1f)
		{
			tilesBackwards.Add(tempFound.pos);
			tempFound = tempFound.returnPath;
			if ((sec--) < 0)
			{
				break;
			}
		}
		Vector3 build = Vector3.zero;
		// Reverses into start-to-target order, leaves out target-type cells and shifts back to
		// world coordinates with y = 0.
		for (int i = tilesBackwards.Count - 1; i >= 0; i--)
		{
			if (spotFlagsArray[tilesBackwards[i].x, tilesBackwards[i].y] != typeOfTarget)
			{
				Vector2i next = tilesBackwards[i] + bottomLeft;
				build = new Vector3(next.x, 0, next.y);
				getbackhere.Add(build);
			}
		}
		return getbackhere;
	}

	Vector2i GetGoal(Vector2i pos)
	{
		// With no defLocations the goal is cell (0,0). On equal distance the earlier entry wins.
		Vector2i goal = Vector2i.zero;
		float goalmin = float.MaxValue;
		foreach (Vector2i def in defLocations)
		{
			float calc = Vector2i.ProduceDelta(def, pos);
			if (calc < goalmin)
			{
				goalmin = calc;
				goal = def;
			}
		}
		return goal;
	}

	NodeFactory.Node PopBest(NodeFactory workinglist, Vector2i goal)
	{
		
		return workinglist.Dequeue();
	}
	int[] nx, ny;
	int neigh_count;
	public void Neighbors(Vector2i center)
	{
		if (nx == null || nx.Length < 4)
		{
			nx = new int[4];
			ny = new int[4];
		}
		int k = 0;
		// In-bounds neighbours are packed from slot 0, in the order top, bottom, right, left. An
		// out-of-bounds slot is overwritten by the next candidate.
		nx[k] = center.x; ny[k] = center.y + 1;
		if (nx[k] < width && nx[k] >= 0 && ny[k] < height && ny[k] >= 0)//top
		{ k++; }
		nx[k] = center.x; ny[k] = center.y - 1;
		if (nx[k] < width && nx[k] >= 0 && ny[k] < height && ny[k] >= 0)//bottom
		{ k++; }
		nx[k] = center.x + 1; ny[k] = center.y;
		if (nx[k] < width && nx[k] >= 0 && ny[k] < height && ny[k] >= 0)//right
		{ k++; }
		nx[k] = center.x - 1; ny[k] = center.y;
		if (nx[k] < width && nx[k] >= 0 && ny[k] < height && ny[k] >= 0)//left
		{ k++; }
		neigh_count = k;
	}

	public Vector2i findLocation(Vector3 toFind)
	{
		Vector2i ret = Vector2i.zero;
		// The (int) cast truncates toward zero. With x = 7 and bottomLeft.x = -12 the index is 19.
		ret.x = ((int)toFind.x) - bottomLeft.x;
		ret.y = ((int)toFind.z) - bottomLeft.y;
		return ret;
	}

	//not needed but just in case	
	static public Defenses NearObject(Vector3 location, float range)
	{
		// Returns the first hit carrying Defenses, not necessarily the nearest.
		Collider[] hits = Physics.OverlapSphere(location, range, 1024);
		for (int i = 0; i < hits.Length; i++) //retrieve indexed collider info
		{
			if (hits[i].gameObject.GetComponent<Defenses>())
			{
				return hits[i].gameObject.GetComponent<Defenses>();
			}
		}
		return null;
	}


	public static void Reclaim(Vector3 center, int inWidth, int inHeight, int toChange)
	{
		// Centres the block on center. Width 3 at x = 10 covers 9..11; width 2 at x = 10.5 covers
		// 10..11. There is no bounds check, so cells outside the grid throw.
		Vector3 min = center - new Vector3((inWidth-1) / 2f, 0, (inHeight-1) / 2f);
		Vector2i go = Controller.findLocation(min);
		
		for (int i = 0; i < inWidth; i++)
		{
			for (int j = 0; j < inHeight; j++)
			{
				Controller.spotFlagsArray[go.x + i, go.y + j] = toChange;
				// Keeps GetGoal from choosing cells that were reclaimed.
				Controller.defLocations.Remove(new Vector2i(go.x + i, go.y + j));
			}
		}
	}
	public List<Vector3> PathFromTill(Vector3 start, Vector3 end)
	{
		// Heads toward end but stops at the first OBSTACLE next to an expanded cell.
		return SpiralPathUntilDefense(start, OBSTACLE, end);
	}

}
public class PathNode
{
	public NodeType nodeType;
	public Towers containedTowers;
	public Vector2 location = Vector2.zero;
	public int Strength;
	public PathNode()
	{

	}
}
#endregion
