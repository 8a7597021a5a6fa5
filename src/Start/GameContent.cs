/*
 * Builds the game's content in code. Heroes lists six HeroData, each completed by Hero with shared
 * costs and named placeholder art, and each paired with a prefab from HeroPrefab. HeroPrefab fits
 * a hero's body and shadow, then adds the extra sounds and child prefabs its script type needs.
 * Troops builds three troop prefabs with their stats, and OpenStyleRules returns the
 * level-building limits.
 */
using UnityEngine;
using System.Collections.Generic;

// The game's content in its plainest working form: six heroes, the troops, and the open-style level rules.
public static partial class GameStart
{
	/// <summary>
	/// Only Hydrexz, NekRow and Sidero set DefaultUnlocked; the other three keep the default of
	/// false.
	/// </summary>
	static List<HeroData> Heroes()
	{
		return new List<HeroData> {
			Hero(new HeroData { HeroName = "Hydrexz", HeroType = "SPEED", Health = 4, DefaultUnlocked = true,
				ActiveName = "ACID SPIT", ActiveExplanation = "Spits acid ahead that eats away at the defenses it touches.", ActiveNote = "Defenses keep burning for a while.", ActiveUpgradeTag = "DAMAGE", ActiveBaseValue = 6, ActiveScalingValue = 2,
				PassiveName = "ADRENALINE", PassiveExplanation = "Bumps and shots make Hydrexz faster instead of hurting it.", PassiveNote = "Up to three times a level.", PassiveUpgradeTag = "% SPEED", PassiveBaseValue = 20, PassiveScalingValue = 5 },
				HeroPrefab<HydrexzScript>("Hydrexz")),
			Hero(new HeroData { HeroName = "NekRow", HeroType = "SUMMONER", Health = 4, DefaultUnlocked = true,
				ActiveName = "RAISE WIGHTS", ActiveExplanation = "Wights rise around NekRow and join the tail.", ActiveNote = "Wights are raised two at a time.", ActiveUpgradeTag = "WIGHTS", ActiveBaseValue = 3, ActiveScalingValue = 1,
				PassiveName = "UNDYING", PassiveExplanation = "A fallen troop may rise again as a wight and attack.", PassiveNote = "A wight does not rise twice.", PassiveUpgradeTag = "% CHANCE", PassiveBaseValue = 30, PassiveScalingValue = 10 },
				HeroPrefab<NekRowScript>("NekRow")),
			Hero(new HeroData { HeroName = "Sidero", HeroType = "DEFENDER", Health = 6, DefaultUnlocked = true,
				ActiveName = "IRON WALL", ActiveExplanation = "Sidero stands still and shields itself and every attacking troop.", ActiveNote = "Needs troops on the attack.", ActiveUpgradeTag = "SECONDS", ActiveBaseValue = 4, ActiveScalingValue = 1,
				PassiveName = "FIRST GUARD", PassiveExplanation = "Sending out the first troop of an attack shields Sidero.", PassiveNote = string.Empty, PassiveUpgradeTag = "SECONDS", PassiveBaseValue = 3, PassiveScalingValue = 1 },
				HeroPrefab<SideroScript>("Sidero")),
			Hero(new HeroData { HeroName = "StoneBelly", HeroType = "TANK", Health = 6,
				ActiveName = "RALLY", ActiveExplanation = "Calls new troops onto the field.", ActiveNote = string.Empty, ActiveUpgradeTag = "TROOPS", ActiveBaseValue = 3, ActiveScalingValue = 1,
				PassiveName = "STEADY TAIL", PassiveExplanation = "Keeps the first troops of its tail when the tail is hit.", PassiveNote = string.Empty, PassiveUpgradeTag = "TROOPS", PassiveBaseValue = 2, PassiveScalingValue = 1 },
				HeroPrefab<StoneBellyScript>("StoneBelly")),
			Hero(new HeroData { HeroName = "Tortuga", HeroType = "SUPPORT", Health = 5,
				ActiveName = "SLOW TIME", ActiveExplanation = "Towers and their shots slow almost to a stop, then speed up again.", ActiveNote = string.Empty, ActiveUpgradeTag = "SECONDS", ActiveBaseValue = 5, ActiveScalingValue = 1,
				PassiveName = "EGG SAPPER", PassiveExplanation = "Lays an egg that walks to the nearest obstacle and blows it up.", PassiveNote = string.Empty, PassiveUpgradeTag = "SECONDS", PassiveBaseValue = 8, PassiveScalingValue = -1 },
				HeroPrefab<TortugaScript>("Tortuga")),
			Hero(new HeroData { HeroName = "WarChicken", HeroType = "BRAWLER", Health = 5,
				ActiveName = "WHIRLWIND", ActiveExplanation = "Spins through the defenses, hurting all it touches.", ActiveNote = "Can't be hurt while spinning.", ActiveUpgradeTag = "DAMAGE", ActiveBaseValue = 6, ActiveScalingValue = 2,
				PassiveName = "DODGE", PassiveExplanation = "Dodges shots and darts away.", PassiveNote = string.Empty, PassiveUpgradeTag = "SHOTS", PassiveBaseValue = 2, PassiveScalingValue = 1 },
				HeroPrefab<WarChickenScript>("WarChicken")),
		};
	}

	static HeroData Hero(HeroData data, GameObject prefab)
	{
		// The hero's name is reused for the object's name and as the prefix of every art name, for
		// example "NekRow_Portrait".
		string n = data.HeroName;
		data.name = n;
		data.GamePF = prefab;
		data.MainScreenModelPF = Make(n + "MenuModel");
		Model(data.MainScreenModelPF);
		// Every hero gets the same unlock cost of 50 gems and the same upgrade costs of 10 base
		// and 10 scaling.
		data.GemCost = 50;
		data.BaseGemsToUpgrade = 10;
		data.ScalingGemsToUpgrade = 10;
		data.MainScreenPortrait = Art(n + "_MenuPortrait", 150, 150);
		data.MainScreenActiveImage = Art(n + "_ActiveImage", 128, 128);
		data.MainScreenPassiveImage = Art(n + "_PassiveImage", 128, 128);
		data.MainGamePortrait = Art(n + "_GamePortrait", 96, 96);
		data.MainGameActiveEnabled = Art(n + "_Active", 128, 128);
		data.MainGameActiveDisabled = Art(n + "_ActiveGrey", 128, 128);
		data.Portrait = Art(n + "_Portrait", 400, 400);
		data.ShopSelection = Art(n + "_Shop", 160, 160);
		return data;
	}

	// the hero: its script, a trigger collider, an animated body whose first child is drawn, and a shadow
	static GameObject HeroPrefab<T>(string name) where T : HeroScript, new()
	{
		GameObject hero = Make(name);
		T script = hero.AddComponent<T>();
		// The death and fall sounds are named after the hero, for example "Sidero_Death".
		script.deathSound = new AudioClip(name + "_Death");
		script.fallSound = new AudioClip(name + "_Fall");
		Sphere(hero, 0.4f);
		GameObject body = Make("Body", hero);
		body.AddComponent<Animator>();
		Model(body, "Mesh");
		Model(hero, "Shadow").AddComponent<CharacterShadow>();

		// Each cast below is null except the one matching T, so only the matching hero's block
		// runs.
		HydrexzScript hydrexz = script as HydrexzScript;
		if (hydrexz)
		{
			hydrexz.HydrexzActive = new AudioClip("Hydrexz_Active");
			hydrexz.HydrexzActiveSpit = Make("HydrexzSpit");
			hydrexz.HydrexzActiveSpit.AddComponent<HydrexBarf>();
			BoxCollider spit = hydrexz.HydrexzActiveSpit.AddComponent<BoxCollider>();
			spit.isTrigger = true;
			spit.size = new Vector3(2, 1, 4);
			spit.center = new Vector3(0, 0.5f, 2);
			// The three heads get these switch lists: head 0 and head 1 get {true,true,true,true},
			// and head 2 gets {true,false,true,true}.
			for (int i = 0; i < 3; i++)
				Model(body, "Head" + i).AddComponent<HydrexzHead>().OnSwitches = new List<bool> { true, i <= 1, i <= 2, true };
		}
		NekRowScript nekRow = script as NekRowScript;
		if (nekRow)
			nekRow.NekRowActive = new AudioClip("NekRow_Active");
		SideroScript sidero = script as SideroScript;
		if (sidero)
		{
			sidero.SideroActive = new AudioClip("Sidero_Active");
			// Matches Sidero's note that the active needs troops on the attack.
			sidero.AbilityRequiresAttack = true;
			sidero.SideroShieldPF = Make("SideroShield");
			sidero.SideroShieldPF.AddComponent<SideroShield>();
			Model(sidero.SideroShieldPF);
		}
		StoneBellyScript stoneBelly = script as StoneBellyScript;
		if (stoneBelly)
			stoneBelly.StoneBellyActive = new AudioClip("StoneBelly_Active");
		TortugaScript tortuga = script as TortugaScript;
		if (tortuga)
		{
			tortuga.activeSound = new AudioClip("Tortuga_Active");
			tortuga.passiveSounds = new List<AudioClip> { new AudioClip("Tortuga_Passive") };
			GameObject egg = Make("TortugaEgg");
			TortugaEgg eggScript = egg.AddComponent<TortugaEgg>();
			eggScript.explosionSound = new AudioClip("TortugaEgg_Explosion");
			eggScript.creepySound = new AudioClip("TortugaEgg_Creep");
			eggScript.explosionPF = Make("EggExplosion");
			eggScript.explosionPF.AddComponent<ChaosMageExplosion>();
			Model(eggScript.explosionPF);
			egg.AddComponent<AudioSource>();
			Model(egg).AddComponent<Animator>();
			tortuga.TortugaEggPF = egg;
		}
		WarChickenScript warChicken = script as WarChickenScript;
		if (warChicken)
		{
			warChicken.WarChickenActive = new AudioClip("WarChicken_Active");
			warChicken.WarChickenPassive = new AudioClip("WarChicken_Passive");
			Make("Spine", body, "HeroSpine");
			warChicken.WarChickenSpin = Make("WarChickenSpin");
			warChicken.WarChickenSpin.AddComponent<WarChickenSpin>();
			SphereCollider spin = warChicken.WarChickenSpin.AddComponent<SphereCollider>();
			spin.isTrigger = true;
			spin.radius = 2f;
		}
		return hero;
	}

	static List<TroopData> Troops()
	{
		// The sapper is built before the list so it can be marked as the beserker.
		// TroopScript.PickUp then sends it straight to the attack when it is collected.
		GameObject sapper = Troop("Sapper", bomb, 3);
		sapper.GetComponent<TroopScript>().isTheBeserker = true;
		return new List<TroopData> {
			TroopInfo(new TroopData { TroopName = "Recruit", Description = "A sturdy recruit who hits whatever defense is nearest.", GamePF = Troop("Recruit", null, 1),
				Health = 3, HealthPerLevel = 1, Damage = 2, DamagePerLevel = 1, Speed = 4, SpeedPerLevel = 0.5f, AttacksPerSecond = 1,
				CanSpawnRandomly = true, EarliestLevel = 0, RarityChallenge = 1 }),
			TroopInfo(new TroopData { TroopName = "Archer", Description = "Shoots arrows at the defenses from a distance.", GamePF = Troop("Archer", arrow, 2),
				Health = 2, HealthPerLevel = 1, Damage = 1.5f, DamagePerLevel = 0.5f, Speed = 4, SpeedPerLevel = 0.5f, AttacksPerSecond = 1,
				CanSpawnRandomly = true, EarliestLevel = 2, RarityChallenge = 2 }),
			TroopInfo(new TroopData { TroopName = "Sapper", Description = "Rushes the defenses as soon as it is found and throws bombs that hit all defenses nearby.", GamePF = sapper,
				Health = 2, HealthPerLevel = 1, Damage = 4, DamagePerLevel = 1, Speed = 5, SpeedPerLevel = 0.5f, AttacksPerSecond = 0.5f,
				CanSpawnRandomly = true, EarliestLevel = 3, RarityChallenge = 3, SuperUnit = true }),
		};
	}

	static TroopData TroopInfo(TroopData data)
	{
		data.name = data.TroopName;
		// Every troop has the same upgrade costs of 5 base and 5 scaling.
		data.BaseGemsToUpgrade = 5;
		data.ScalingGemsToUpgrade = 5;
		data.Portrait = Art(data.TroopName + "_Portrait", 400, 400);
		data.ShopSelection = Art(data.TroopName + "_Shop", 160, 160);
		return data;
	}

	static GameObject Troop(string name, GameObject weapon, int priority)
	{
		GameObject troop = Make(name, null, "Troop", TroopLayer);
		TroopScript script = troop.AddComponent<TroopScript>();
		script.projectile = weapon;
		script.Priority = priority;
		// All troops share one pick-up sound from AssetController.
		script.pickUpSound = AssetController._Collect_Troop_Generic;
		Sphere(troop, 0.25f);
		Model(troop);
		return troop;
	}

	static LevelNode OpenStyleRules()
	{
		// The rules allow three rotations of paired additions and per-type caps. They also set a
		// troop spawn period of 3 to 6 that grows by 0.05 a level, an archer-to-cannon conversion
		// between levels 10 and 30, and tower strength thresholds at 1, 5, 10, 20 and 40.
		return new LevelNode {
			Rotations = new List<ListOfLists> {
				new ListOfLists { Values = new List<LevelAdditionValues> { LevelAdditionValues.Archer, LevelAdditionValues.SmallObstacle } },
				new ListOfLists { Values = new List<LevelAdditionValues> { LevelAdditionValues.Fancy, LevelAdditionValues.Cannon } },
				new ListOfLists { Values = new List<LevelAdditionValues> { LevelAdditionValues.Castle, LevelAdditionValues.LargeObstacle } },
			},
			MaxFancy = 3, MaxCastles = 3, MaxArchers = 4, MaxCannons = 3, MaxSmallObstacles = 4, MaxLargeObstacles = 2,
			MinTroopSpawnPeriod = 3, MaxTroopSpawnPeriod = 6, TroopSpawnPeriodIncreasePerLevel = 0.05f,
			LevelToBeginArcherToCannonConversion = 10, LevelToEndArcherToCannonConversion = 30,
			TowerStrengthThresholds = new List<int> { 1, 5, 10, 20, 40 },
			InitEmptyFloorCountMax = 3, InitEmptyFloorMaxLevelThreshold = 20,
		};
	}
}
