/*
 * Drives the main menu and checks the hero roster and panel, ability tooltips, play and the
 * full-version offer, settings, the workshop and its upgrades, the gem shop, story, the demo's
 * level cap and quitting. Tests click fixed screen points or labels and read back what the
 * engine's GUI record drew, so a layout change moves the expected coordinates. LabelAt finds a
 * label by its exact top-left corner, taking the last one drawn there, and Count counts textures
 * drawn by name. Saved values are set before the menu loads so that it draws from them.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class MenuTests : GameTest
{
	string LabelAt(float x, float y)
	{
		// the rect origin must match exactly; Last throws when no label was drawn there
		return Draws("label").Last(d => d.Rect.x == x && d.Rect.y == y).Text;
	}

	int Count(string texture)
	{
		return Draws("texture").Count(d => d.Text == texture);
	}

	[Fact]
	public void TheRosterShowsEachHeroAndThePanelTheSelectedOne()
	{
		Load("MainMenu");
		foreach (string hero in new[] { "Hydrexz", "NekRow", "Sidero", "StoneBelly", "Tortuga", "WarChicken" })
			Assert.Contains(hero, Labels());
		// three of the six roster heroes show a locked portrait
		Assert.Equal(3, Count("Img_LockedPortrait"));
		// set before the click so that the panel shows a save cost of 3
		SaveContainer.SetFloatValue("NekRow", "savecost", 3);
		// a click at 183, 323 selects NekRow; the panel's labels are read from fixed points in the
		// order listed below
		Click(183, 323);
		Assert.Equal(new[] { "NekRow", "4", "3", "SUMMONER", "RAISE WIGHTS", "UNDYING" },
			new[] { LabelAt(284, 494), LabelAt(567, 494), LabelAt(567, 523), LabelAt(397, 522), LabelAt(296, 687), LabelAt(477, 687) });
		Assert.Equal(0, Count("Img_LockedChains"));
		// the hero at 351, 323 is locked, so its panel shows chains
		Click(351, 323);
		Assert.Equal(1, Count("Img_LockedChains"));
	}

	[Fact]
	public void AnAbilityButtonOpensItsTooltipAndItsXClosesIt()
	{
		Load("MainMenu");
		// this button opens Hydrexz's passive tooltip
		Click(550, 638);
		Assert.Contains("ADRENALINE", Labels());
		Assert.Contains("Hydrexz_PassiveImage", Draws("texture").Select(d => d.Text));
		GuiDraw close = Draws("texture").Last(d => d.Text == "Btn_X");
		// clicks 10 pixels inside the X's top-left corner
		Click(close.Rect.x + 10, close.Rect.y + 10);
		Assert.DoesNotContain("Hydrexz_PassiveImage", Draws("texture").Select(d => d.Text));
	}

	[Fact]
	public void PlayLoadsTheGameWithTheHeroOrOffersTheFullVersion()
	{
		SkipTutorial();
		Load("MainMenu");
		// a locked hero's panel offers the full game instead of play
		Click(351, 323);
		Assert.Contains("Full Game Only", Labels());
		Click("Full Game Only");
		Assert.Contains("Demo Completed!", Labels());
		Click("Buy Full Version");
		Assert.Contains("play.google.com", Engine.OpenedUrl);
		Click("Back");
		Assert.DoesNotContain("Demo Completed!", Labels());
		Click(183, 323);
		Click("Play Lv 1");
		Assert.Equal("MainGame", Application.loadedLevelName);
		Assert.Equal("NekRow", MainGameController.PlayHeroData.HeroName);
		Assert.IsType<NekRowScript>(Hero);
	}

	[Fact]
	public void TheSettingsSlidersSetTheVolumesAndKeepThem()
	{
		Load("MainMenu");
		Click("Settings");
		Assert.Contains(Labels(), l => l.Contains("Music - Casey Lund"));
		// the settings sliders are 216 wide, starting at x 200 and x 608: 0.8 along sets sound to
		// 80 and 0.25 along sets music to 25, and music is kept under a key prefixed with the
		// profile
		Click(200 + 216 * 0.8f, 200);
		Click(608 + 216 * 0.25f, 200);
		Assert.Equal(80, SoundTool.SoundVolume);
		Assert.Equal(25, SoundTool.MusicVolume);
		Assert.Equal(25f, PlayerPrefs.GetFloat("Default.global.musicvolume"));
		Click("Back");
		Assert.Contains("Work Shop", Labels());
	}

	[Fact]
	public void TheWorkshopShowsHeroAndTroopRowsWithArrowsAndStars()
	{
		// a Recruit at level 2 shows two stars
		SaveContainer.SetFloatValue("Recruit", "level", 2);
		Load("MainMenu");
		Click("Work Shop");
		Assert.Contains("HEROES", Labels());
		Assert.Contains("TROOPS", Labels());
		// only three heroes fit on the first page; the click at 850, 320 moves to the next page,
		// which has one left arrow
		Assert.Equal(new[] { "Hydrexz", "NekRow", "Sidero" }, Labels().Where(l => l == "Hydrexz" || l == "NekRow" || l == "Sidero" || l == "StoneBelly"));
		Assert.Equal(2, Count("Img_UnitLevel_Star"));
		Click(850, 320);
		Assert.Contains("StoneBelly", Labels());
		Assert.DoesNotContain("Hydrexz", Labels());
		Assert.Equal(1, Count("Btn_ArrowLeft"));
	}

	[Fact]
	public void AHeroUpgradeSpendsGemsAndRaisesItsLevel()
	{
		Load("MainMenu");
		Click("Work Shop");
		// opens Hydrexz's row, and 725, 600 buys the upgrade: level 1 for 10 gems, 20 to 10
		Click(330, 310);
		Assert.Contains("ACID SPIT", Labels());
		Click(725, 600);
		Assert.Equal(1f, SaveContainer.GetFloatValue("Hydrexz", "level"));
		Assert.Equal(10f, SaveContainer.BattleGems);
		Assert.Contains("8 DAMAGE", Labels());
	}

	[Fact]
	public void ATroopUpgradesToThreeAndKeepsItsLevel()
	{
		SaveContainer.BattleGems = 100;
		Load("MainMenu");
		Click("Work Shop");
		// opens Recruit's row; four buys reach level 3 at costs of 5, 10 and 15, so 100 - 30 = 70
		// gems remain and the fourth click spends nothing
		Click(330, 525);
		for (int i = 0; i < 4; i++)
			Click(725, 600);
		Assert.Equal(3f, SaveContainer.GetFloatValue("Recruit", "level"));
		Assert.Equal(100f - 5 - 10 - 15, SaveContainer.BattleGems);
		Assert.Equal(1, Count("Img_UnitLevel_StarMAX"));
		// the level is still 3 after the game scene loads
		Load("MainGame");
		Assert.Equal(3f, SaveContainer.GetFloatValue("Recruit", "level"));
	}

	[Fact]
	public void TheGemShopIsForTheFullVersionAndItsPurchasesFail()
	{
		Load("MainMenu");
		// the demo draws no buy-gems button
		Assert.Equal(0, Count("Btn_BuyGems"));
		Application.LoadLevel("MainMenu");
		// the version is switched before the reloaded menu's first frame is stepped
		GameObject.FindGameObjectsWithTag("Untagged").Select(g => g.GetComponent<GameVersionController>()).First(v => v).gameVersion = GameVersion.FullVersion;
		Frames(2);
		Click(979, 259);
		Assert.Contains("GRAB SOME GEMS FROM THE STORE!", Labels());
		Click(320, 310);
		Assert.Contains("Purchase Failed...", Labels());
		Assert.Equal(20f, SaveContainer.BattleGems);
		// a completed purchase adds 150 gems: 20 to 170
		Unibiller.CompletePurchaseForTest("BattleRecruits.BunchaGems");
		Assert.Equal(170f, SaveContainer.BattleGems);
	}

	[Fact]
	public void StoryAsksForTheCutSceneWhichThisBuildLacks()
	{
		Load("MainMenu");
		Click("Story");
		// Story sets the watchintro flag but the menu scene stays loaded
		Assert.True(SaveContainer.GetBoolValue("global", "watchintro"));
		Assert.Equal("MainMenu", Application.loadedLevelName);
	}

	[Fact]
	public void TheDemoStopsAtLevelTwentyAndKeepsTheHeroesLocked()
	{
		SkipTutorial();
		// saved level 25 is capped at 20, and the StoneBelly unlock is cleared when the menu loads
		SaveContainer.PlayLevel = 25;
		SaveContainer.SetBoolValue("StoneBelly", "unlocked", true);
		Load("MainMenu");
		Assert.Contains("Play Lv 20", Labels());
		Assert.False(SaveContainer.GetBoolValue("StoneBelly", "unlocked"));
		// marked as watched so that no Sapper intro holds up the wait for InMotion
		SaveContainer.SetBoolValue("Sapper", "introwatch", true);
		Click("Play Lv 20");
		Until(() => MainGameController.GameState == MainGameState.InMotion, 4, "the level to start");
		foreach (GameObject defense in GameObject.FindGameObjectsWithTag("Defense"))
			defense.GetComponent<Defenses>().Health = 0;
		Until(() => MainGameController.GameState == MainGameState.VictoryScreen, 4, "the victory screen");
		Frames(2);
		Click("Next Level");
		// Next Level from 20 returns to the menu with the demo-completed notice, and the saved
		// level stays 20
		Assert.Equal("MainMenu", Application.loadedLevelName);
		Assert.Contains("Demo Completed!", Labels());
		Assert.Equal(20f, SaveContainer.PlayLevel);
	}

	[Fact]
	public void EscapeQuitsFromTheMenu()
	{
		Load("MainMenu");
		// Escape on the menu asks the engine to quit
		Press(KeyCode.Escape);
		Assert.True(Engine.QuitRequested);
	}
}
