/*
 * Checks each hero's active ability, fired with Z, and its passive, with one case per hero in a
 * single theory. Each case skips the tutorial, picks the hero's data before loading the main game,
 * and waits until play is in motion. It then steps frames through the GameTest helpers and checks
 * the hero, its tail, the troops and the defenses. Untagged looks up the objects the abilities
 * spawn, and ShootHero sets off passives that react to a hit.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class AbilityTests : GameTest
{
	/// <summary>
	/// returns each component of type T found on an object tagged "Untagged"; objects without one
	/// are dropped, so the result is empty when none exist
	/// </summary>
	static T[] Untagged<T>() where T : class
	{
		return GameObject.FindGameObjectsWithTag("Untagged").Select(g => g.GetComponent<T>()).Where(c => c != null).ToArray();
	}

	// a tower's shot that reaches the hero where it stands
	void ShootHero()
	{
		// takes the first defense whose projectile prefab is set, using Unity's object truth test;
		// First throws if no defense in the level has one
		GameObject arrow = GameObject.FindGameObjectsWithTag("Defense").Select(d => d.GetComponent<Defenses>().projectile).First(p => p);
		((GameObject)Object.Instantiate(arrow, Hero.transform.position, Quaternion.identity)).GetComponent<Projectile>().heroTarget = Hero;
		Frames(1);
	}

	[Theory]
	[InlineData("Hydrexz")]
	[InlineData("NekRow")]
	[InlineData("Sidero")]
	[InlineData("StoneBelly")]
	[InlineData("Tortuga")]
	[InlineData("WarChicken")]
	public void EachHeroHasItsActiveAndPassiveAbility(string hero)
	{
		SkipTutorial();
		// set before Load so that the scene builds with this hero
		MainGameController.PlayHeroData = HeroDataHub.HeroDataInfo.First(h => h.HeroName == hero);
		// Tortuga's eggs need an obstacle: a level may be built without one, so it is built again
		for (int tries = 0; tries < 5 && (tries == 0 || GameObject.FindGameObjectsWithTag("Obstacle").Length == 0); tries++)
			Load("MainGame");
		Until(() => MainGameController.GameState == MainGameState.InMotion, 4, "the level to start");
		// the count before the ability lets the StoneBelly case tell how many troops its ability
		// added
		int waiting = Troops(TroopState.NotCollected).Count;
		switch (hero)
		{
		case "Hydrexz":
			Press(KeyCode.Z);
			Until(() => Untagged<HydrexBarf>().Length == 1, 1, "the acid spit");
			ShootHero();
			// Hydrexz's passive: after the hit its use speed is above standard
			Assert.True(Hero.UseSpeed > Hero.StandardSpeed);
			break;
		case "NekRow":
			Press(KeyCode.Z);
			Until(() => Hero.Eggs.Count == 3, 2, "three wights in the tail");
			Assert.All(Hero.Eggs, t => Assert.False(t.Wightable));
			// twenty troops are spawned, sent to attack and dealt 100 damage each; after one
			// frame, at least one fighting troop must not be Wightable
			for (int i = 0; i < 20; i++)
			{
				Game.SpawnEgg();
				TroopScript troop = Troops(TroopState.NotCollected).Last();
				troop.ForceAttack();
				troop.TakeDamage(100);
			}
			Frames(1);
			Assert.Contains(Game.fightingEggs, t => !t.Wightable);
			break;
		case "Sidero":
			Press(KeyCode.Z);
			// the cooldown is full right after the press, with no frame waited beyond Press's own
			// two
			Assert.Equal(Hero.AbilityMax, Hero.AbilityCD);
			Attack();
			Assert.True(Hero.BounceProtect);
			Assert.Single(Hero.GetComponentsInChildren<SideroShield>());
			// the second press, with troops now fighting, makes them immune to bullets, stops the
			// hero and shields every fighting troop
			Press(KeyCode.Z);
			Assert.True(TroopScript.ImmuneToBullets);
			Assert.Equal(0f, Hero.UseSpeed);
			Assert.All(Game.fightingEggs, t => Assert.NotNull(t.GetComponentInChildren<SideroShield>()));
			break;
		case "StoneBelly":
			Press(KeyCode.Z);
			// StoneBelly's ability must add at least three waiting troops within two seconds
			Until(() => Troops(TroopState.NotCollected).Count >= waiting + 3, 2, "three more troops");
			foreach (TroopScript troop in Troops(TroopState.NotCollected).Skip(waiting))
				Hero.ForceJoin(troop);
			Seconds(1);
			// the last tail troop is put half a unit ahead of the hero so that the hero runs into
			// it; of the three joined, two stay and one goes back to waiting, hence waiting + 1
			Hero.Eggs[Hero.Eggs.Count - 1].transform.position = Hero.transform.position + Hero.targetDirection * 0.5f;
			Frames(1);
			Assert.Equal(2, Hero.Eggs.Count);
			Assert.Equal(waiting + 1, Troops(TroopState.NotCollected).Count);
			break;
		case "Tortuga":
			Press(KeyCode.Z);
			Until(() => Defenses.AttackSlow > 90, 1, "the towers to slow");
			// counted after the towers slow, so a blast by the egg shows as a drop below this
			// number
			int obstacles = GameObject.FindGameObjectsWithTag("Obstacle").Length;
			Until(() => Untagged<TortugaEgg>().Length > 0, 10, "an egg");
			Until(() => GameObject.FindGameObjectsWithTag("Obstacle").Length < obstacles, 20, "the egg to blow up an obstacle");
			break;
		case "WarChicken":
			Press(KeyCode.Z);
			Until(() => Hero.GetComponentsInChildren<WarChickenSpin>().Length == 1, 1, "the whirlwind");
			Assert.True(Hero.BounceProtect);
			Until(() => !Hero.BounceProtect, 4, "the whirlwind to end");
			ShootHero();
			// WarChicken's passive: after the hit the use speed is exactly twice the standard
			// speed
			Assert.Equal(Hero.StandardSpeed * 2, Hero.UseSpeed);
			break;
		}
	}
}
