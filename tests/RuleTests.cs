/*
 * Tests that check the game's rules by calling them directly. They cover the profile-aware save
 * store, level-generation rules, path finding and its node queue, GUI drawing helpers, input, the
 * demo level cap, tutorial text timing, hero health and movement. Pure rule tests build LevelNode,
 * LevelNodeInfo or NodeFactory objects and assert on what they return. Scene tests load a scene,
 * advance frames or seconds, or wait with Until, then read static state such as SaveContainer,
 * Game.eggDelay, InputHandler and MainGameController. Because that static state is shared, each
 * test sets the values it relies on before reading them.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// The rules that the game rests on.
public class RuleTests : GameTest
{
	[Fact]
	public void SaveContainerReadsLegacyKeysAndKeepsEachProfilesValues()
	{
		// Values written straight into PlayerPrefs under the older keys are still read through
		// SaveContainer: BattleGems reads COMMANDERPOINTS, and GetBoolValue falls back to a marker
		// such as "|TORTUGA|" inside the CHARACTERS string.
		PlayerPrefs.SetInt("COMMANDERPOINTS", 42);
		PlayerPrefs.SetString("CHARACTERS", "|TORTUGA|");
		Assert.Equal(42f, SaveContainer.BattleGems);
		Assert.True(SaveContainer.GetBoolValue("Tortuga", "unlocked", false, "CHARACTERS", "|TORTUGA|"));
		Assert.False(SaveContainer.GetBoolValue("Sidero", "unlocked", false, "CHARACTERS", "|SIDERO|"));
		SaveContainer.BattleGems = 3;
		SaveContainer.DPad = true;
		// A profile that has not stored its own BattleGems falls back to the legacy 42, and DPad
		// takes its default of false there. The 3 and true written under Default come back after
		// switching, and the 9 written under Second does not carry over.
		SaveContainer.SetProfile("Second");
		Assert.Equal(42f, SaveContainer.BattleGems);
		Assert.False(SaveContainer.DPad);
		SaveContainer.BattleGems = 9;
		SaveContainer.SetProfile("Default");
		Assert.Equal(3f, SaveContainer.BattleGems);
		Assert.True(SaveContainer.DPad);
		SaveContainer.Clear();
		Assert.False(SaveContainer.DPad);
	}

	[Fact]
	public void ThePlayLevelNeverGoesBelowOneAndRaisesTheDeepestLevel()
	{
		// 0 is raised to the floor of 1.
		SaveContainer.PlayLevel = 0;
		Assert.Equal(1f, SaveContainer.PlayLevel);
		SaveContainer.PlayLevel = 8;
		// Lowering the play level from 8 to 3 leaves DeepestLevel at 8.
		SaveContainer.PlayLevel = 3;
		Assert.Equal(3f, SaveContainer.PlayLevel);
		Assert.Equal(8f, SaveContainer.DeepestLevel);
	}

	[Fact]
	public void TowerStrengthFollowsTheLevelThresholds()
	{
		LevelNode rules = new LevelNode { TowerStrengthThresholds = new List<int> { 0, 5, 10, 3 } };
		// The first threshold is raised to 1, and no later value may fall below the one before it,
		// so {0,5,10,3} becomes {1,5,10,10}.
		rules.EnforceValidTowerStrengthThresholds();
		Assert.Equal(new[] { 1, 5, 10, 10 }, rules.TowerStrengthThresholds);
		// The result is the index of the last threshold not above the level, or 0 if there is
		// none. Level 5 gives 1, 9 still gives 1, and 10 gives 3 because both 10s qualify.
		Assert.Equal(new[] { 0, 0, 1, 1, 3 }, new[] { 0, 1, 5, 9, 10 }.Select(rules.CurrentTowerStrengthThreshold));
		Assert.Equal(0, rules.SelectTowerStrength(1));
		Assert.Equal(3, rules.SelectTowerStrength(12));
		// Level 7 falls between thresholds, so across 20 calls the strength varies but stays
		// within 1 to 2.
		Assert.All(Enumerable.Range(0, 20), i => Assert.InRange(rules.SelectTowerStrength(7), 1, 2));
	}

	[Fact]
	public void ArchersTurnIntoCannonsBetweenTheConversionLevels()
	{
		LevelNode rules = new LevelNode { LevelToBeginArcherToCannonConversion = 0, LevelToEndArcherToCannonConversion = -5 };
		// A begin level of 0 and an end level of -5 are both lifted to 1.
		rules.EnforceValidArcherToCannonConversion();
		Assert.Equal(new[] { 1, 1 }, new[] { rules.LevelToBeginArcherToCannonConversion, rules.LevelToEndArcherToCannonConversion });
		rules = new LevelNode { LevelToBeginArcherToCannonConversion = 10, LevelToEndArcherToCannonConversion = 19 };
		// The ratio grows over the ten levels from 10 to 19: level 10 gives 1/10, level 9 gives 0,
		// and 19 or later gives 1.
		Assert.Equal(new[] { 0f, 0.1f, 1f, 1f }, new[] { 9, 10, 19, 30 }.Select(rules.ArcherToCannonConversionRatio));
		LevelNodeInfo info = new LevelNodeInfo { ArchersAndStrength = new List<int> { 1, 2, 3, 4 } };
		// At level 14 the ratio is 5/10, so two of the four archer entries move. The last two go
		// to the cannon list in reverse order, giving {4,3}.
		rules.ConvertArchersToCannons(14, info);
		Assert.Equal(new[] { 1, 2 }, info.ArchersAndStrength);
		Assert.Equal(new[] { 4, 3 }, info.CannonsAndStrength);
	}

	[Fact]
	public void RotationsAddBuildingsUpToTheirMaximumsAndTheSpawnPeriodStaysInBounds()
	{
		SkipTutorial();
		Load("MainGame");
		LevelNode rules = new LevelNode {
			Rotations = new List<ListOfLists> {
				new ListOfLists { Values = new List<LevelAdditionValues> { LevelAdditionValues.Archer, LevelAdditionValues.Fancy } },
				new ListOfLists { Values = new List<LevelAdditionValues> { LevelAdditionValues.Castle, LevelAdditionValues.SmallObstacle } } },
			PerRotation = 1, EnableArcherToCannonConversion = false, LevelToBeginArcherToCannonConversion = 1, LevelToEndArcherToCannonConversion = 1, MaxArchers = 2, MaxCastles = 2, MaxFancy = 1, MaxSmallObstacles = 1, MinEmptyFloorCount = 0,
			TowerStrengthThresholds = new List<int> { 1 },
			CurrentTroopSpawnPeriod = 4, MinTroopSpawnPeriod = 0.05f, MaxTroopSpawnPeriod = 0, TroopSpawnPeriodIncreasePerLevel = 1 };
		// At level 1 with one addition per rotation, the counts are one castle, one archer and one
		// fancy building.
		LevelNodeInfo first = rules.GenerateInformation(1);
		Assert.Equal(new[] { 1, 1, 1, 0 }, new[] { first.CastlesAndStrength.Count, first.ArchersAndStrength.Count, first.Fancy, first.SmallObstacles });
		Assert.Equal(0.1f, Game.eggDelay);
		LevelNodeInfo later = rules.GenerateInformation(9);
		// By level 9 the counts stop at MaxCastles 2, MaxArchers 2, MaxFancy 1 and
		// MaxSmallObstacles 1.
		Assert.Equal(new[] { 2, 2, 1, 1 }, new[] { later.CastlesAndStrength.Count, later.ArchersAndStrength.Count, later.Fancy, later.SmallObstacles });
		LevelNode spawning = new LevelNode { MinTroopSpawnPeriod = 1, MaxTroopSpawnPeriod = 9, TroopSpawnPeriodIncreasePerLevel = 1 };
		// The two calls build on each other, and the period ends at 6, inside the 1 to 9 bounds.
		spawning.SetTroopSpawnPeriod(2);
		spawning.SetTroopSpawnPeriod(3);
		Assert.Equal(6f, Game.eggDelay);
	}

	// a path-finding grid of 6x6 cells in a row: empty floor, or a gap where a node is null
	PathFinding Grid(params NodeType[] nodes)
	{
		// ClearAll runs before FindDimensions and SettleGrounds, so the new grid is built from
		// these nodes alone.
		PathFinding pathFinding = new GameObject("Grid").AddComponent<PathFinding>();
		// Node i sits at x = i, which puts the nodes side by side in one row.
		List<PathNode> pathNodes = nodes.Select((type, i) => new PathNode { nodeType = type, location = new Vector2(i, 0) }).ToList();
		pathFinding.ClearAll();
		pathFinding.FindDimensions(pathNodes);
		pathFinding.SettleGrounds(pathNodes);
		return pathFinding;
	}

	static void DefenseAt(float x, float z)
	{
		GameObject defense = new GameObject("Defense");
		// The defense layer and the collider are what mark this object as a defense for path
		// finding.
		defense.layer = GameStart.DefenseLayer;
		defense.transform.position = new Vector3(x, 0, z);
		defense.AddComponent<BoxCollider>();
	}

	[Fact]
	public void PathsTakeTheShortestWayToADestructibleCellButNeverCrossAGap()
	{
		DefenseAt(10, 2);
		List<Vector3> path = Grid(NodeType.Empty, NodeType.Empty).SpiralPathUntilDefense(new Vector3(1, 0, 2));
		// With the defense at x = 10, the path walks x = 2 to 9 along z = 2 and stops one cell
		// short of it.
		Assert.Equal(Enumerable.Range(2, 8).Select(x => new Vector3(x, 0, 2)), path);
		DefenseAt(5, 5);
		path = Grid(NodeType.Empty, NodeType.Empty).SpiralPathUntilDefense(new Vector3(1, 0, 2));
		// The second defense at (5,5) is nearer, so the path takes 6 steps and ends one unit away
		// from it.
		Assert.Equal(6, path.Count);
		Assert.Equal(1f, Vector3.Distance(path.Last(), new Vector3(5, 0, 5)));
		// Engine.Reset removes both defenses. The gap between the two floor nodes then leaves the
		// defense at x = 15 unreachable, and the path comes back empty.
		Engine.Reset();
		DefenseAt(15, 2);
		Assert.Empty(Grid(NodeType.Empty, NodeType.Gap, NodeType.Empty).SpiralPathUntilDefense(new Vector3(1, 0, 2)));
	}

	[Fact]
	public void NodeFactoryHandsOutTheCheapestNodeFirst()
	{
		NodeFactory queue = new NodeFactory();
		queue.Reset();
		// The goal is static and sets each node's cost. Nodes nearer to x = 10 come out first: 9,
		// 7, 4, 2, 1.
		NodeFactory.Node.goal = new Vector2i(10, 0);
		foreach (int x in new[] { 4, 9, 1, 7, 2 })
			queue.Enqueue(new Vector2i(x, 0), null, 0);
		Assert.Equal(new[] { 9, 7, 4, 2, 1 }, Enumerable.Range(0, 5).Select(i => queue.Dequeue().pos.x));
		Assert.Equal(0, queue.Count);
	}

	[Fact]
	public void FoilDrawScalesRectsWrapsWordsAndClearsByTitle()
	{
		Load("MainMenu");
		// With true and an offset of (5,6), the rect moves from (10,20) to (15,26) and keeps its
		// size.
		Assert.Equal(new Rect(15, 26, 30, 40), FoilDraw.AspectRatioRect(new Rect(10, 20, 30, 40), true, new Vector2(5, 6)));
		// The line breaks before the word that would pass 10 characters, and the space stays at
		// the start of the next line. A single word longer than the width is cut after 10
		// characters.
		Assert.Equal("THE QUICK\n BROWN FOX", FoilDraw.WordWrap("THE QUICK BROWN FOX", 10, 50));
		Assert.Equal("ABCDEFGHIJ\nKLM", FoilDraw.WordWrap("ABCDEFGHIJKLM", 10, 50));
		List<GraphicItem> items = new[] { "Tooltip", "MainMenu", "Tooltip2" }.Select(t => FoilDraw.Label(new Rect(), t, Color.white, true, t)).ToList();
		// Both titles that begin with Tooltip are returned, last-added first.
		Assert.Equal(new[] { "Tooltip2", "Tooltip" }, FoilDraw.ClearDraws(items, "Tooltip").Select(i => i.ClearTitle));
		Frames(1);
		Assert.Equal(new[] { true, false, true }, items.Select(i => (bool)i));
		// An empty title with "Tooltip" as the exception returns every other item, here MainMenu
		// alone.
		Assert.Equal(new[] { "MainMenu" }, FoilDraw.ClearDraws(items, string.Empty, "Tooltip").Select(i => i.ClearTitle));
	}

	[Fact]
	public void TheInputDirectionComesFromKeysAndTheDPadButNotWhilePaused()
	{
		SkipTutorial();
		SaveContainer.DPad = true;
		Load("MainGame");
		Until(() => MainGameController.GameState == MainGameState.InMotion, 4, "the level to start");
		// Each held key must give its direction after one frame. The extra frame lets the key go
		// before the next one is held.
		foreach (KeyValuePair<Vector3, KeyCode> key in Keys)
		{
			Engine.HoldKey(key.Value);
			Frames(1);
			Assert.Equal(key.Key, InputHandler.InDirection);
			Frames(1);
		}
		GuiDraw left = Draws("texture").First(d => d.Text == "Btn_DDpad_Left");
		// a left button whose upper half alone is solid; the next test has the shared texture back
		AssetController.Btn_DDpad_Left = new Texture2D(100, 100);
		for (int x = 0; x < 100; x++)
			for (int y = 0; y < 50; y++)
				AssetController.Btn_DDpad_Left.SetPixel(x, y, new Color(0, 0, 0, 0));
		// GUI rects count y from the top, while texture rows count from the bottom. A point 20
		// units below the rect's top therefore lands on the solid part.
		Engine.HoldMouse(left.Rect.x + 50, left.Rect.y + 20);
		Until(() => InputHandler.InDirection == Vector3.left, 0.1f, "the DPad's direction");
		// Escape pauses the game, and while paused a held arrow key gives no direction.
		Press(KeyCode.Escape);
		Engine.HoldKey(KeyCode.UpArrow);
		Frames(1);
		Assert.Equal(Vector3.zero, InputHandler.InDirection);
	}

	[Fact]
	public void TheDemoStopsAtItsLastLevelAndTheFullVersionDoesNot()
	{
		SaveContainer.PlayLevel = 20;
		Assert.False(GameVersionController.IsLevelPastDemoLevelLimit());
		SaveContainer.PlayLevel = 23;
		GameVersionController.globalGameVersion = GameVersion.FullVersion;
		// The full version leaves level 23 alone, and the demo pulls it back to 20.
		GameVersionController.EnforceDemoLevelLimitIfApplicable();
		Assert.Equal(23f, SaveContainer.PlayLevel);
		GameVersionController.globalGameVersion = GameVersion.Demo;
		GameVersionController.EnforceDemoLevelLimitIfApplicable();
		Assert.Equal(20f, SaveContainer.PlayLevel);
	}

	[Fact]
	public void TheTutorialsLastTextsFollowEachOtherOverTime()
	{
		TutorialHandler.TimeMark = 10;
		// The texts change every 5.5 seconds after TimeMark. The text at exactly 15.5 is still the
		// earlier one, and 15.6 already shows the next.
		Assert.Equal("THE GREEN BAR AT THE TOP LEFT CORNER SHOWS YOUR HERO'S HEALTH.", TutorialHandler.TutorialTextForNow(15.5f));
		Assert.Equal("THE BLUE BAR BELOW IT SHOWS YOUR ABILITY COOLDOWN.", TutorialHandler.TutorialTextForNow(15.6f));
		Assert.StartsWith("TO FINISH THIS TUTORIAL", TutorialHandler.TutorialTextForNow(10 + 5.5f * 15));
		// Once the last text's time has passed, the result is empty.
		Assert.Equal(string.Empty, TutorialHandler.TutorialTextForNow(10 + 5.5f * 15 + 0.1f));
	}

	[Theory]
	[InlineData(1, false, 5)]
	[InlineData(2, true, 5)]
	[InlineData(2, false, 2)]
	public void TheHeroTakesNoDamageOnLevelOneOrTheTutorialAndIsBeatenAtZero(int level, bool tutorial, int expected)
	{
		SkipTutorial();
		SaveContainer.PlayLevel = level;
		MainGameController.PlayHeroData = HeroDataHub.HeroDataInfo.First(h => h.HeroName == "Tortuga");
		Load("MainGame");
		TutorialHandler.OnTutorial = tutorial;
		Hero.Health = 2;
		// On level 1 or during the tutorial, setting health to 2 is ignored and it stays 5. On
		// level 2 without the tutorial it drops to 2.
		Assert.Equal(expected, Hero.Health);
		Hero.Health = 0;
		// Reaching 0 defeats the hero only in the case where damage applies.
		Assert.Equal(expected == 2, Hero.IsDead);
	}

	[Fact]
	public void PressingTheWayTheHeroGoesDashesAndAnEdgeIsAFall()
	{
		SkipTutorial();
		SaveContainer.PlayLevel = 3;
		SaveContainer.SetBoolValue("Sapper", "introwatch", true);
		Load("MainGame");
		Until(() => MainGameController.GameState == MainGameState.InMotion, 4, "the level to start");
		Seconds(1);
		// currentSpeed is private and read through reflection.
		System.Reflection.FieldInfo speed = typeof(HeroScript).GetField("currentSpeed", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
		Assert.Equal(Hero.StandardSpeed, (float)speed.GetValue(Hero));
		// pressed again while it runs that way (a bounce may turn it in between)
		for (int i = 0; i < 10 && (float)speed.GetValue(Hero) < Hero.StandardSpeed + 1.5f; i++)
		{
			// Presses the key that matches the hero's current target direction, found again on
			// every pass.
			Press(Keys.First(k => k.Key == Hero.targetDirection).Value);
			Frames(8);
		}
		Assert.True((float)speed.GetValue(Hero) > Hero.StandardSpeed + 1.5f);
		GameObject edge = GameObject.FindGameObjectsWithTag("Edge").OrderBy(e => Vector3.Distance(e.transform.position, Hero.positionVector)).First();
		// Steers toward the nearest edge until the defeat pan begins, for at most 30 seconds.
		SteerTo(() => edge.transform.position, () => MainGameController.GameState == MainGameState.DefeatPan, 30);
		Seconds(2);
		// A fall is not a death: the hero is below y = -1, still alive, and offered SAVE ME.
		Assert.False(Hero.IsDead);
		Assert.True(Hero.transform.position.y < -1);
		Assert.Contains("SAVE ME", Labels());
	}
}
