using System.Linq;
using UnityEngine;
using Xunit;

public class TutorialTests : GameTest
{
	[Fact]
	public void TheFirstPlayIsTheTutorialThroughToItsGems()
	{
		Load("MainMenu");
		Click("Play Tutorial");
		Frames(2);
		Assert.True(TutorialHandler.OnTutorial);
		Assert.Contains("TUTORIAL", Labels());
		Until(() => TutorialHandler.TutState == TutorialState.MOVING, 10, "the moving step");
		foreach (KeyCode key in new[] { KeyCode.RightArrow, KeyCode.UpArrow, KeyCode.LeftArrow, KeyCode.UpArrow })
		{
			Press(key);
			Seconds(0.6f);
		}
		Until(() => TutorialHandler.TutState == TutorialState.COLLECTING1, 5, "the collecting step");
		// collect each troop that the tutorial puts out
		for (int i = 0; i < 40 && TutorialHandler.TroopListen < 2; i++)
		{
			// No troop may be out yet; the half-second wait still runs, and 40 passes cap the loop
			// if the count never reaches 2.
			TroopScript troop = Troops(TroopState.NotCollected).FirstOrDefault();
			if (troop)
				SteerTo(() => troop.transform.position, () => troop.state != TroopState.NotCollected, 30);
			Seconds(0.5f);
		}
		Until(() => TutorialHandler.TutState == TutorialState.ATTACK, 5, "the attack step");
		Assert.Equal(MainGameState.TutorialPause, MainGameController.GameState);
		Attack();
		Frames(1);
		Assert.Equal(TutorialState.ABILITY, TutorialHandler.TutState);
		Press(KeyCode.Z);
		Until(() => TutorialHandler.TutState == TutorialState.COMPLETETHIS, 1, "the last step");
		Frames(1);
		// Newlines are stripped so a label that breaks this sentence across lines still matches.
		Assert.Contains("THE GREEN BAR AT THE TOP LEFT CORNER SHOWS YOUR HERO'S HEALTH.", Labels().Select(l => l.Replace("\n", "")));
		// Read before the castles fall, so the final check sees only the victory reward: 12 gems
		// before must read 17 after.
		float gems = SaveContainer.BattleGems;
		// Zeroing every Defense's health forces the win without playing the battle out.
		foreach (GameObject castle in GameObject.FindGameObjectsWithTag("Defense"))
			castle.GetComponent<Defenses>().Health = 0;
		Until(() => MainGameController.GameState == MainGameState.VictoryScreen, 4, "the victory screen");
		Frames(2);
		Assert.True(Shows("TUTORIAL COMPLETE"));
		Assert.Equal(gems + 5, SaveContainer.BattleGems);
	}

	[Fact]
	public void TheTutorialCanBeSkippedFromThePauseMenu()
	{
		Load("MainMenu");
		Click("Play Tutorial");
		Until(() => MainGameController.GameState == MainGameState.InMotion, 5, "the tutorial to start");
		Press(KeyCode.Escape);
		Frames(2);
		Click("Skip Tutorial");
		Assert.False(TutorialHandler.OnTutorial);
		Assert.Contains("LEVEL 1", Labels());
		Assert.False(TutorialHandler.TutorialFlag);
	}
}
