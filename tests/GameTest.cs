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

	protected GameTest()
	{
		Engine.Reset();
		// a collection starts empty again; any other value as it was
		foreach (KeyValuePair<FieldInfo, object> pair in initialStatics)
			pair.Key.SetValue(null, pair.Value is System.Collections.ICollection ? Activator.CreateInstance(pair.Value.GetType()) : pair.Value);
		UnityEngine.Random.seed = 7;
		GameStart.Register();
	}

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
		Frames((int)(seconds * 60));
	}

	// runs frames until the condition holds, failing after the given seconds
	protected void Until(Func<bool> condition, float seconds, string what)
	{
		for (int i = 0; i < seconds * 60; i++)
		{
			if (condition())
				return;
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

	protected HeroScript Hero { get { return HeroScript.CurrentHero; } }
	protected MainGameController Game { get { return MainGameController.Controller; } }

	protected static readonly Dictionary<Vector3, KeyCode> Keys = new Dictionary<Vector3, KeyCode> {
		{ Vector3.forward, KeyCode.UpArrow }, { Vector3.back, KeyCode.DownArrow }, { Vector3.left, KeyCode.LeftArrow }, { Vector3.right, KeyCode.RightArrow } };

	// steers the hero on the grid until it stands on the target (or done says so)
	protected void SteerTo(Func<Vector3> target, Func<bool> done, float seconds)
	{
		for (int i = 0; i < seconds * 60 && !done(); i += 6)
		{
			Vector3 d = target() - Hero.positionVector;
			Vector3 along = Mathf.Abs(d.x) >= Mathf.Abs(d.z) ? new Vector3(Math.Sign(d.x), 0, 0) : new Vector3(0, 0, Math.Sign(d.z));
			if (along == -Hero.targetDirection)
				along = Mathf.Abs(d.x) >= Mathf.Abs(d.z) ? new Vector3(0, 0, d.z >= 0 ? 1 : -1) : new Vector3(d.x >= 0 ? 1 : -1, 0, 0);
			if (along != Hero.targetDirection)
				Engine.HoldKey(Keys[along]);
			Frames(6);
		}
		Assert.True(done(), "the hero didn't get there");
	}
}
