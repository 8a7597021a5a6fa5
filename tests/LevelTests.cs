/*
 * Plays campaign levels in the main game scene and checks how a level is built, the HUD and
 * intros, steering and bumpers, the troop tail, attacks and tower fire, gems and victory, defeat
 * and the save-me offer, the pause menu, stats per profile, sound, and troop weapons. PlayLevel
 * sets the saved level and hero before the scene loads and waits past the level intro. Tests then
 * drive keys, clicks and steering through the GameTest helpers and read the game's static state. A
 * private field and a private method are reached by reflection, so renaming them breaks those
 * tests.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class LevelTests : GameTest
{
	// a level of the campaign, past its intro
	void PlayLevel(int level, string hero = "Hydrexz")
	{
		SkipTutorial();
		// set before Load so that the generator builds this level number
		SaveContainer.PlayLevel = level;
		MainGameController.PlayHeroData = HeroDataHub.HeroDataInfo.First(h => h.HeroName == hero);
		Load("MainGame");
		// waits only until the state leaves LevelIntro, so a level can still be held at
		// TroopIntro, as level 2 is
		Until(() => MainGameController.GameState != MainGameState.LevelIntro, 4, "the intro to end");
	}

	static Defenses[] Defenses()
	{
		// every Defense-tagged object mapped to its Defenses component; an object without one
		// gives null in the array
		return GameObject.FindGameObjectsWithTag("Defense").Select(g => g.GetComponent<Defenses>()).ToArray();
	}

	[Fact]
	public void TheLevelIsBuiltFromTheRulesForItsNumber()
	{
		// level 7's expected layout: two castles, two shooting towers that are not cannons, and
		// one cannon
		PlayLevel(7);
		Defenses[] defenses = Defenses();
		Assert.Equal(2, defenses.Count(d => d.isCastle));
		Assert.Equal(2, defenses.Count(d => !d.isCastle && d.projectile && !(d is Cannon)));
		Assert.Equal(1, defenses.Count(d => d is Cannon));
		Assert.Equal(2, MainGameController.CastlesAlive);
		Assert.All(GameObject.FindGameObjectsWithTag("Edge"), e => Assert.False(e.GetComponent<Edge>().safety));
		Assert.InRange(GameObject.FindGameObjectsWithTag("Obstacle").Length, 0, 3);
		Assert.NotEmpty(PathFinding.Controller.troopSpawns);
		// MapObjects is private and read by reflection from the running generator; the cast fails
		// if its type changes
		List<GameObject> mapObjects = (List<GameObject>)typeof(LevelGenerator).GetField("MapObjects", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(LevelGenerator.ThisController);
		Assert.Equal(4, mapObjects.Count(g => g.GetComponent<IslandsChoice>()));
	}

	[Fact]
	public void TheHudShowsTheLevelAndATroopsFirstLevelShowsItsIntro()
	{
		PlayLevel(2);
		// level 2 is the Archer's first level, so its intro holds the game at TroopIntro
		Assert.Equal(MainGameState.TroopIntro, MainGameController.GameState);
		// one frame so that the HUD is drawn into the GUI record
		Frames(1);
		Assert.Contains("LEVEL 2", Labels());
		Assert.Contains("BATTLE GEMS: 20", Labels());
		Assert.Contains("Troop_Intro_Box", Draws("texture").Select(d => d.Text));
		Assert.Contains("Archer", Labels());
		// a click dismisses the intro, starts play and marks the Archer intro as watched in the
		// save
		Click(500, 500);
		Assert.Equal(MainGameState.InMotion, MainGameController.GameState);
		Assert.DoesNotContain("Archer", Labels());
		Assert.True(SaveContainer.GetBoolValue("Archer", "introwatch"));
		Assert.Contains("Btn_Pause", Draws("texture").Select(d => d.Text));
	}

	[Fact]
	public void TheHeroTurnsByKeyOrDPadNeverBackAndBouncesOffBumpers()
	{
		// set before the level loads so that the pad's buttons are drawn
		SaveContainer.DPad = true;
		PlayLevel(1);
		Assert.Equal(Vector3.back, Hero.targetDirection);
		// turns to the side with more room, so the hero doesn't bump before the checks; for
		// example, room 5 left and 12 right turns right
		Vector3 turn = Room(Vector3.left) > Room(Vector3.right) ? Vector3.left : Vector3.right;
		Press(Keys[turn]);
		Until(() => Hero.targetDirection == turn, 0.5f, "a turn");
		// pressing straight back is ignored: after 0.3 s the hero still faces the turn
		Press(Keys[-turn]);
		Seconds(0.3f);
		Assert.Equal(turn, Hero.targetDirection);
		GuiDraw up = Draws("texture").First(d => d.Text == "Btn_DDpad_Up");
		// clicks the middle of the drawn up button, as a touch on the pad would
		Click(up.Rect.x + up.Rect.width / 2, up.Rect.y + up.Rect.height / 2);
		Until(() => Hero.targetDirection == Vector3.forward, 0.5f, "the DPad's turn");
		int health = Hero.Health;
		// with no more input the hero runs on until a bumper turns it to face back; unchanged
		// health means a bumper bounce does no harm
		Until(() => Hero.targetDirection == Vector3.back, 20, "a bounce off the bumpers");
		Assert.Equal(health, Hero.Health);
		Assert.Equal(MainGameState.InMotion, MainGameController.GameState);
	}

	[Fact]
	public void TroopsWaitWithCompassArrowsJoinTheTailScatterWhenItIsHitAndDespawn()
	{
		PlayLevel(1, "Sidero");
		// level 1 starts with two waiting troops and one compass arrow for each
		Assert.Equal(2, Troops(TroopState.NotCollected).Count);
		Assert.Equal(2, Hero.GetComponentsInChildren<HeroArrow>().Length);
		CollectTroops(1);
		Assert.Equal(TroopState.InLine, Hero.Eggs[0].state);
		// a collected troop loses its arrow, so the arrows always match the troops still waiting
		Assert.Equal(Troops(TroopState.NotCollected).Count, Hero.GetComponentsInChildren<HeroArrow>().Length);
		Frames(10);
		// after ten frames the first tail troop trails the hero by 0.7 to 1.01 units
		Assert.InRange(Vector3.Distance(Hero.Eggs[0].transform.position, Hero.transform.position), 0.7f, 1.01f);
		CollectTroops(2);
		// the hero runs into a troop of its tail (a bounce off a bumper may already have done it)
		Until(() => Hero.Eggs.All(t => Vector3.Distance(t.transform.position, Hero.transform.position) > 0.9f), 1, "the tail to fall in behind");
		// the tail may already be gone after a bump, so the forced run-in is only needed when
		// troops remain
		if (Hero.Eggs.Count > 0)
		{
			Hero.Eggs.Last().transform.position = Hero.transform.position + Hero.targetDirection * 0.5f;
			Frames(1);
		}
		Assert.Empty(Hero.Eggs);
		Assert.Equal(Troops(TroopState.NotCollected).Count, Hero.GetComponentsInChildren<HeroArrow>().Length);
		// the hero stands still, as under Sidero's shield: the waiting troops are left and despawn
		Hero.UseSpeed = 0;
		Seconds(0.5f);
		// the count is taken after half a second, so only troops despawning from here on are
		// compared
		float missed = StatContainer.TroopsMissed;
		List<TroopScript> waiting = Troops(TroopState.NotCollected);
		Seconds(21);
		// Assert.False on a Unity object passes once the troop is destroyed
		Assert.All(waiting, t => Assert.False(t));
		// each of the listed troops must add at least one to TroopsMissed
		Assert.True(StatContainer.TroopsMissed >= missed + waiting.Count);
	}

	[Fact]
	public void AHeroWithNoTailGapKeepsItsWholeTailThroughATurn()
	{
		PlayLevel(1, "NekRow");
		// turns sideways first, then raises the three wights
		Press(Keys[Room(Vector3.left) > Room(Vector3.right) ? Vector3.left : Vector3.right]);
		Press(KeyCode.Z);
		Until(() => Hero.Eggs.Count == 3, 2, "three wights in the tail");
		Until(() => Hero.Eggs.All(t => Vector3.Distance(t.transform.position, Hero.transform.position) > 0.9f), 1, "the tail to fall in behind");
		// turns into the vertical way with more room; half a second later no troop may have
		// dropped off
		Vector3 turn = Room(Vector3.forward) > Room(Vector3.back) ? Vector3.forward : Vector3.back;
		Press(Keys[turn]);
		Until(() => Hero.targetDirection == turn, 0.5f, "a turn");
		Seconds(0.5f);
		Assert.Equal(3, Hero.Eggs.Count);
	}

	[Fact]
	public void SentTroopsPathToTheDefensesAndHitThemWhileTowersShootBack()
	{
		// turned on before the level loads, so towers show their range warnings
		SaveContainer.Warnings = true;
		PlayLevel(1, "Sidero");
		CollectTroops(2);
		Attack();
		Assert.Empty(Hero.Eggs);
		// every sent troop is either on its way or hitting
		Assert.All(Game.fightingEggs, t => Assert.Contains(t.state, new[] { TroopState.Attacking, TroopState.Hitting }));
		Seconds(1);
		// one second into the attack the pip, the battle music and the single button are checked
		Assert.True(PipHandler.pullOutAmount > 0);
		Assert.Contains("Filo_Boss_Level", SoundTool.ThisController().audioThing.clip.name);
		Assert.Single(Draws("button"));
		Until(() => Defenses().Any(d => d.Health < d.MaxHealth), 30, "a defense to be hit");
		Until(() => GameObject.FindGameObjectsWithTag("Projectile").Any(p => p.GetComponent<Projectile>().troopTarget), 10, "a tower to fire at a troop");
		// Where(w => w) drops defenses without a warning child
		foreach (TowerWarning warning in GameObject.FindGameObjectsWithTag("Defense").Select(d => d.GetComponentInChildren<TowerWarning>()).Where(w => w))
		{
			// a warning must show, through either of its first two children, exactly when the hero
			// is within its range plus three units
			bool near = Vector3.Distance(warning.transform.position, Hero.transform.position) <= warning.range + 3;
			Assert.Equal(near, warning.transform.GetChild(0).gameObject.activeSelf || warning.transform.GetChild(1).gameObject.activeSelf);
		}
	}

	[Fact]
	public void FallenDefensesLeaveGemsAndTheLastCastleWinsTheLevel()
	{
		PlayLevel(1);
		Defenses tower = Defenses().First(d => !d.isCastle && d.projectile);
		tower.Health = 0;
		// a slow frame: one more fixed step before the frame's own
		typeof(Defenses).GetMethod("FixedUpdate", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(tower, null);
		// after two frames the tower is destroyed and it has dropped exactly one Bonus gem
		Frames(2);
		Assert.False(tower);
		GameObject gem = GameObject.FindGameObjectsWithTag("Bonus").Single();
		float gems = SaveContainer.BattleGems;
		// steering stops as soon as the gem count rises; the pickup must add exactly one
		SteerTo(() => gem.transform.position, () => SaveContainer.BattleGems > gems, 30);
		Assert.Equal(gems + 1, SaveContainer.BattleGems);
		foreach (Defenses castle in Defenses().Where(d => d.isCastle))
			castle.Health = 0;
		Frames(2);
		Assert.Equal(MainGameState.VictoryPan, MainGameController.GameState);
		Assert.Equal(2f, SaveContainer.PlayLevel);
		Until(() => MainGameController.GameState == MainGameState.VictoryScreen, 3, "the victory screen");
		Frames(2);
		Assert.Contains("YOU ARE VICTORIOUS", Labels());
		Assert.Contains("Destroyed Targets", Labels());
		// one gem came from the pickup, so by the victory screen three more have been added: gems
		// + 1 + 3 = gems + 4
		Assert.Equal(gems + 4, SaveContainer.BattleGems);
		// Next Level loads level 2, whose HUD label is checked
		Click("Next Level");
		Assert.Contains("LEVEL 2", Labels());
	}

	// steers into the nearest fence again and again until the hero is beaten
	void RunIntoFences()
	{
		// picks the fence nearest the hero
		GameObject fence = GameObject.FindGameObjectsWithTag("Fence").OrderBy(f => Vector3.Distance(f.transform.position, Hero.positionVector)).First();
		int health = Hero.Health;
		// the first walk ends at the first hit, and the second keeps ramming until the defeat pan
		// starts, for up to 60 s
		SteerTo(() => fence.transform.position, () => Hero.Health < health, 30);
		SteerTo(() => fence.transform.position, () => MainGameController.GameState == MainGameState.DefeatPan, 60);
	}

	[Fact]
	public void BumpsHurtAndABeatenHeroIsSavedForRisingGemsOrDropsALevel()
	{
		PlayLevel(2, "Sidero");
		// level 2 opens at the Archer intro; this click dismisses it
		Click(500, 500);
		RunIntoFences();
		Frames(2);
		Assert.Contains("SAVE ME", Labels());
		// saving costs one gem, 20 to 19, and raises Sidero's save cost to 2 for next time
		Click(500, 420);
		Assert.Equal(19f, SaveContainer.BattleGems);
		Assert.Equal(2f, SaveContainer.GetFloatValue("Sidero", "savecost"));
		Assert.Equal(MainGameState.SaveMeIntro, MainGameController.GameState);
		Until(() => MainGameController.GameState == MainGameState.InMotion, 4, "the game to go on");
		Assert.Equal(Hero.HealthMax, Hero.Health);
		// the second defeat is not saved: after 5.5 s the game drops back to level 1
		RunIntoFences();
		Seconds(5.5f);
		Assert.Equal(1f, SaveContainer.PlayLevel);
		Assert.Contains("LEVEL 1", Labels());
	}

	[Fact]
	public void ThePauseMenuSetsZoomDPadRangesAndVolumesThenResumesOrLeaves()
	{
		PlayLevel(1);
		Press(KeyCode.Escape);
		Frames(2);
		Assert.Equal(MainGameState.Paused, MainGameController.GameState);
		// the pause sliders are 216 wide, starting at x 272 and x 550; a click 215 in from the
		// start of the zoom slider sets zoom 12
		Click(272 + 215, 330);
		Assert.Equal(12f, SaveContainer.ZoomLevel);
		Click("TOGGLE DPAD");
		Assert.True(SaveContainer.DPad);
		Assert.Contains("Btn_DDpad_Up", Draws("texture").Select(d => d.Text));
		Click("TOGGLE RANGES");
		Assert.True(SaveContainer.Warnings);
		// a quarter along the first slider sets sound to 25; three quarters along the second sets
		// music to 75
		Click(272 + 216 * 0.25f, 460);
		Click(550 + 216 * 0.75f, 460);
		Assert.Equal(25, SoundTool.SoundVolume);
		Assert.Equal(75, SoundTool.MusicVolume);
		Click("Resume");
		Assert.Equal(MainGameState.InMotion, MainGameController.GameState);
		Press(KeyCode.Escape);
		Frames(2);
		// after resuming and pausing again, the pad's up button is drawn exactly once
		Assert.Single(Draws("texture"), d => d.Text == "Btn_DDpad_Up");
		Click("Main Menu");
		Assert.Equal("MainMenu", Application.loadedLevelName);
	}

	[Fact]
	public void StatsCountForTheLevelAndOverallAndEachProfileKeepsItsOwn()
	{
		PlayLevel(1, "Sidero");
		CollectTroops(1);
		// after one collection the level counter and the overall counter are equal
		float collected = StatContainer.levelTroopsCollected;
		Assert.True(collected >= 1);
		Assert.Equal(collected, StatContainer.TroopsCollected);
		Load("MainGame");
		// reloading the level zeroes only the level counter
		Assert.Equal(0f, StatContainer.levelTroopsCollected);
		Assert.Equal(collected, StatContainer.TroopsCollected);
		SaveContainer.BattleGems = 7;
		// a new profile starts with 20 gems and no stats, and going back to Default brings back 7
		// gems and the old stats
		SaveContainer.SetProfile("Second");
		Assert.Equal(20f, SaveContainer.BattleGems);
		Assert.Equal(0f, StatContainer.TroopsCollected);
		SaveContainer.SetProfile("Default");
		Assert.Equal(7f, SaveContainer.BattleGems);
		Assert.Equal(collected, StatContainer.TroopsCollected);
		// Clear resets the current profile to the same starting values
		SaveContainer.Clear();
		Assert.Equal(20f, SaveContainer.BattleGems);
		Assert.Equal(0f, StatContainer.TroopsCollected);
	}

	[Fact]
	public void MusicAndSoundsPlayAtTheirSetVolumes()
	{
		// volumes run from 0 to 100 and are applied as 0 to 1: music 40 plays at 0.4, and a button
		// click is heard at 0.7
		SoundTool.MusicVolume = 40;
		SoundTool.SoundVolume = 70;
		Load("MainMenu");
		AudioSource music = SoundTool.ThisController().audioThing;
		Assert.Equal("MENU", music.clip.name);
		Assert.Equal(0.4f, music.volume, 3);
		Click("Work Shop");
		Assert.Contains(Heard, s => s.Key == AssetController._Menu_ButtonClick && s.Value == 0.7f);
		SkipTutorial();
		Load("MainGame");
		music = SoundTool.ThisController().audioThing;
		Assert.Equal("Menu_Mellow_Loop1", music.clip.name);
		Assert.True(music.isPlaying);
		SoundTool.MusicVolume = 10;
		// a volume change applies by the next frame: 10 gives 0.1
		Frames(1);
		Assert.Equal(0.1f, music.volume, 3);
	}

	[Theory]
	[InlineData("Archer")]
	[InlineData("Sapper")]
	public void ATroopWithAWeaponFiresItAtTheDefenseItReaches(string troopName)
	{
		PlayLevel(1);
		// shielded, as by Sidero's Iron Wall, so that the towers don't shoot it down first
		TroopScript.ImmuneToBullets = true;
		// the troop's prefab is taken by name and placed on a spot given by the path finder
		GameObject prefab = TroopDataHub.TroopDataInfo.First(t => t.TroopName == troopName).GamePF;
		TroopScript troop = ((GameObject)Object.Instantiate(prefab, PathFinding.Controller.GetTroopSpot(), Quaternion.identity)).GetComponent<TroopScript>();
		troop.ForceAttack();
		Until(() => troop.state == TroopState.Hitting, 30, "the troop to reach a defense");
		// the defense within hitRange of where the troop stopped; its health is read before any
		// shot lands
		Defenses target = PathFinding.NearObject(troop.transform.position, troop.hitRange);
		float health = target.Health;
		// an Archer fires a Projectile aimed at that defense, and a Sapper fires an
		// UnguidedProjectile on an untagged object
		if (troopName == "Archer")
			Until(() => GameObject.FindGameObjectsWithTag("Projectile").Any(p => p.GetComponent<Projectile>().defTarget == target), 2, "an arrow");
		else
			Until(() => GameObject.FindGameObjectsWithTag("Untagged").Any(g => g.GetComponent<UnguidedProjectile>()), 3, "a bomb");
		// passes if the shot destroyed the target or lowered its health
		Until(() => !target || target.Health < health, 3, "the shot to hit");
		if (troopName == "Sapper")
			Assert.Contains(GameObject.FindGameObjectsWithTag("Untagged"), g => g.GetComponent<SapperExplosion>());
	}
}
