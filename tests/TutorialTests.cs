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
		for (int i = 0; i < 2; i++)
		{
			TroopScript troop = Troops(TroopState.NotCollected).First();
			SteerTo(() => troop.transform.position, () => troop.state != TroopState.NotCollected, 30);
		}
		Assert.Equal(2, TutorialHandler.TroopListen);
		Until(() => TutorialHandler.TutState == TutorialState.ATTACK, 5, "the attack step");
		Assert.Equal(MainGameState.TutorialPause, MainGameController.GameState);
		Press(KeyCode.Space);
		Until(() => TutorialHandler.TutState == TutorialState.ABILITY, 1, "the ability step");
		Press(KeyCode.Z);
		Until(() => TutorialHandler.TutState == TutorialState.COMPLETETHIS, 1, "the last step");
		Frames(1);
		Assert.Contains("THE GREEN BAR AT THE TOP LEFT CORNER SHOWS YOUR HERO'S HEALTH.", Labels().Select(l => l.Replace("\n", "")));
		float gems = SaveContainer.BattleGems;
		Until(() => MainGameController.GameState == MainGameState.VictoryScreen, 120, "the castle to fall");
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
