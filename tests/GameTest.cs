using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts the game as the host does: a fresh engine and game state, the start's scenes, a fixed seed.
public abstract class GameTest : IDisposable
{
	// the game's static state as a new process has it, taken before any test runs
	static readonly List<KeyValuePair<FieldInfo, object>> initialStatics = new List<KeyValuePair<FieldInfo, object>>();

	/// <summary>
	/// Runs once per process, before the first test. Every class constructor in the two assemblies
	/// runs first, so the recorded values are the initialised ones. Const and readonly statics are
	/// not recorded and are never restored.
	/// </summary>
	static GameTest()
	{
		foreach (Assembly assembly in new[] { typeof(GameStart).Assembly, typeof(Unibiller).Assembly })
			foreach (Type type in assembly.GetTypes().Where(t => !t.ContainsGenericParameters))
			{
				System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(type.TypeHandle);
				foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (!field.IsLiteral && !field.IsInitOnly)
						initialStatics.Add(new KeyValuePair<FieldInfo, object>(field, field.GetValue(null)));
			}
	}

	/// <summary>
	/// xUnit builds a new instance for every test, so this reset runs before each one. A restored
	/// reference that is not a collection is the same object as before, so changes made inside it
	/// carry over between tests.
	/// </summary>
	protected GameTest()
	{
		Engine.Reset();
		// a collection starts empty again; any other value as it was
		foreach (KeyValuePair<FieldInfo, object> pair in initialStatics)
			pair.Key.SetValue(null, pair.Value is System.Collections.ICollection ? Activator.CreateInstance(pair.Value.GetType()) : pair.Value);
		// With a fixed seed, every run repeats the same random draws, including each level's
		// layout.
		UnityEngine.Random.seed = 7;
		// Registration comes after the restore, which would otherwise overwrite any static that it
		// sets.
		GameStart.Register();
	}

	/// <summary>
	/// xUnit calls this after each test. Any error the engine logged fails the test, even when
	/// every assertion passed.
	/// </summary>
	public void Dispose()
	{
		Assert.Empty(Engine.Errors);
	}

	protected void Load(string scene)
	{
		Application.LoadLevel(scene);
		Frames(2);
	}

	// the one-shot sounds that played, with their volumes
	protected readonly List<KeyValuePair<AudioClip, float>> Heard = new List<KeyValuePair<AudioClip, float>>();

	protected void Frames(int count)
	{
		for (int i = 0; i < count; i++)
		{
			Engine.Step();
			Heard.AddRange(Engine.Sounds);
		}
	}

	protected void Seconds(float seconds)
	{
		// This assumes 60 frames a second and truncates: 0.3 s gives 18 frames and 5.5 s gives
		// 330.
		Frames((int)(seconds * 60));
	}

	// runs frames until the condition holds, failing after the given seconds
	protected void Until(Func<bool> condition, float seconds, string what)
	{
		// This allows up to seconds × 60 steps. The condition is checked before each step and once
		// more at the end, so 0.5 s means 30 steps and 31 checks.
		for (int i = 0; i < seconds * 60; i++)
		{
			if (condition())
				return;
			// The engine is stepped directly here, so sounds played while waiting are not added to
			// Heard.
			Engine.Step();
		}
		Assert.True(condition(), "gave up waiting for " + what);
	}

	protected void Press(KeyCode key)
	{
		Engine.HoldKey(key);
		Frames(2);
	}

	protected void Click(float x, float y)
	{
		Engine.HoldMouse(x, y);
		Frames(4);
	}

	// clicks the middle of the label with this text (a button's label lies over the button)
	protected void Click(string label)
	{
		// When several labels share the text, the one drawn last (on top) is clicked. Throws if
		// there is none.
		GuiDraw draw = Draws("label").Last(d => d.Text == label);
		Click(draw.Rect.x + draw.Rect.width / 2, draw.Rect.y + draw.Rect.height / 2);
	}

	protected IEnumerable<GuiDraw> Draws(string kind)
	{
		return Engine.Gui.Where(d => d.Kind == kind);
	}

	protected List<string> Labels()
	{
		return Draws("label").Select(d => d.Text).ToList();
	}

	protected bool Shows(string text)
	{
		return Engine.Gui.Any(d => d.Text == text);
	}

	// the first play is the tutorial: mark it seen to play the levels
	protected void SkipTutorial()
	{
		TutorialHandler.TutorialFlag = false;
	}

	protected static List<TroopScript> Troops(TroopState state)
	{
		return GameObject.FindGameObjectsWithTag("Troop").Select(g => g.GetComponent<TroopScript>()).Where(t => t.state == state).ToList();
	}

	// collects the nearest waiting troop as a player does, then joins more to the tail as the game's ForceJoin does
	protected void CollectTroops(int count)
	{
		// Only the first troop is collected by steering. After that, a troop is spawned before
		// each join so there is always one waiting to take.
		if (Hero.Eggs.Count == 0)
		{
			// First throws when no troop is waiting.
			TroopScript troop = Troops(TroopState.NotCollected).OrderBy(t => Vector3.Distance(t.transform.position, Hero.positionVector)).First();
			// The target is read again at every step, so a moving troop is followed. Any change of
			// state counts as collected.
			SteerTo(() => troop.transform.position, () => troop.state != TroopState.NotCollected, 30);
		}
		while (Hero.Eggs.Count < count)
		{
			Game.SpawnEgg(3);
			Hero.ForceJoin(Troops(TroopState.NotCollected).Last());
		}
	}

	// sends the tail to attack; if a bump loses the tail first, collects a troop again
	protected void Attack()
	{
		// This makes at most five tries and stops as soon as any troop is fighting.
		for (int i = 0; i < 5 && Game.fightingEggs.Count == 0; i++)
		{
			CollectTroops(1);
			Press(KeyCode.Space);
			// This waits one frame per troop in the tail plus one more: a tail of 3 gets 4 frames.
			Frames(Hero.Eggs.Count + 1);
		}
		Assert.NotEmpty(Game.fightingEggs);
	}

	// how far the hero could go that way before it bumps into something
	protected float Room(Vector3 way)
	{
		int blocking = LayerMask.GetMask("Edge", "Obstacle", "Defense", "Fence");
		int units = 1;
		// The result runs from 1 (blocked at the first unit) to 30 (nothing found within 29
		// units).
		while (units < 30 && !Physics.CheckSphere(Hero.positionVector + way * units, 0.3f, blocking))
			units++;
		return units;
	}

	protected HeroScript Hero { get { return HeroScript.CurrentHero; } }
	protected MainGameController Game { get { return MainGameController.Controller; } }

	/// <summary>
	/// FirstStep compares against these exact unit vectors, so any direction passed in must match
	/// one exactly.
	/// </summary>
	protected static readonly Dictionary<Vector3, KeyCode> Keys = new Dictionary<Vector3, KeyCode> {
		{ Vector3.forward, KeyCode.UpArrow }, { Vector3.back, KeyCode.DownArrow }, { Vector3.left, KeyCode.LeftArrow }, { Vector3.right, KeyCode.RightArrow } };

	// the level's cells that the hero can walk, less what it bumps into: found once for each walk
	static HashSet<Vector3> FreeCells()
	{
		int blocking = LayerMask.GetMask("Edge", "Obstacle", "Defense", "Fence");
		HashSet<Vector3> free = new HashSet<Vector3>();
		for (int x = 0; x < PathFinding.width; x++)
			for (int z = 0; z < PathFinding.height; z++)
			{
				// Cells sit at whole-unit offsets from bottomLeft, whose y is used as z, at height
				// 0.
				Vector3 cell = new Vector3(PathFinding.bottomLeft.x + x, 0, PathFinding.bottomLeft.y + z);
				if (!Physics.CheckSphere(cell, 0.3f, blocking))
					free.Add(cell);
			}
		return free;
	}

	// the first step of a shortest walk over the free cells to the target's cell (none when there is no walk)
	static Vector3 FirstStep(HashSet<Vector3> free, Vector3 from, Vector3 to)
	{
		// This is a breadth-first search. The start maps to itself. The target cell is accepted
		// even when it is not free, which is what lets a walk end on a fence or an edge.
		Dictionary<Vector3, Vector3> previous = new Dictionary<Vector3, Vector3> { { from, from } };
		Queue<Vector3> open = new Queue<Vector3>();
		open.Enqueue(from);
		while (open.Count > 0 && !previous.ContainsKey(to))
		{
			Vector3 cell = open.Dequeue();
			foreach (Vector3 way in Keys.Keys)
				if (!previous.ContainsKey(cell + way) && (free.Contains(cell + way) || cell + way == to))
				{
					previous[cell + way] = cell;
					open.Enqueue(cell + way);
				}
		}
		// Returns zero when there is no walk or when the hero is already on the target cell.
		if (!previous.ContainsKey(to) || to == from)
			return Vector3.zero;
		// Walks back from the target to the cell just after the start.
		while (previous[to] != from)
			to = previous[to];
		return to - from;
	}

	// steers the hero towards the target until done says so: at each step it turns, where it must, onto a
	// shortest walk from the point that it reaches next, as a player would
	protected void SteerTo(Func<Vector3> target, Func<bool> done, float seconds)
	{
		// Free cells are found once, so a blocker that moves or falls during the walk is not seen.
		HashSet<Vector3> free = FreeCells();
		// i counts frames, two per decision: 30 s gives up to 900 frames and 450 turns.
		for (int i = 0; i < seconds * 60 && !done(); i += 2)
		{
			Vector3 ahead = Hero.positionVector + Hero.targetDirection * 0.5f;
			// Rounds to the nearest cell. From (3.2, 4.9) heading right, ahead is (3.7, 4.9) and
			// next is (4, 5).
			Vector3 next = new Vector3(Mathf.Floor(ahead.x + 0.5f), 0, Mathf.Floor(ahead.z + 0.5f));
			Vector3 goal = new Vector3(Mathf.Floor(target().x + 0.5f), 0, Mathf.Floor(target().z + 0.5f));
			Vector3 way = FirstStep(free, next, goal);
			// The hero never turns back, so a reversal becomes a side turn. From (0,0,1) it tries
			// (1,0,0), or (-1,0,0) when that cell is blocked.
			if (way == -Hero.targetDirection)
				way = free.Contains(next + new Vector3(way.z, 0, way.x)) ? new Vector3(way.z, 0, way.x) : new Vector3(-way.z, 0, -way.x);
			// No key is pressed when there is no walk or the hero already heads that way.
			if (way != Vector3.zero && way != Hero.targetDirection)
				Engine.HoldKey(Keys.First(k => k.Key == way).Value);
			Frames(2);
		}
		Assert.True(done(), "the hero didn't get there");
	}
}
