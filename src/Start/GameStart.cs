/*
 * Builds the game's content in code instead of in scene and prefab files. Register names six
 * engine layers, hands BuildPrefabs to the engine and registers the two scenes by their builder
 * methods. BuildPrefabs adds shared objects as resources under "BattleRecruits/..." paths. Through
 * BuildEffects, BuildLevelPieces and BuildDefenses it also fills the static prefab fields. The
 * scene builders copy those fields into MainGameController and LevelGenerator, so they depend on
 * BuildPrefabs having run first, or they would hand out nulls. Every builder goes through Make,
 * Model, Box and Sphere to create tagged, layered objects with placeholder models and colliders.
 */
using UnityEngine;
using System.Collections.Generic;

// The start: what Unity's scenes and prefabs held. It names the layers, makes the prefabs that the scripts load or
// are handed (blank placeholder art), and gives the engine the scene list; each scene load builds fresh objects.
public static partial class GameStart
{
	/// <summary>
	/// Make puts each prefab on one of these layers. Register gives each of them a name in
	/// Engine.LayerNames.
	/// </summary>
	public const int EdgeLayer = 8, ObstacleLayer = 9, DefenseLayer = 10, TroopLayer = 11, BonusLayer = 14, FenceLayer = 16;

	// prefabs that the scenes hand to their scripts
	static GameObject tutorialArrow, minionSpawn, minionDeath, towerDeath, heroArrow;
	/// <summary>
	/// BuildLevelPieces and BuildDefenses set these fields, and BuildMainGame copies each of them
	/// onto the LevelGenerator.
	/// </summary>
	static GameObject innerFloorTile, edgeFloorTile, edge, singleBumper, fence, fenceCorner, gate, castle, arrowTower, cannonTower;
	static GameObject smallObstacle, largeObstacle, island, rangeNotice;
	/// <summary>
	/// BuildEffects must set sapperExplosion and rubble before BuildDefenses runs, because the
	/// cannon ball, the bomb and every defense read them.
	/// </summary>
	static GameObject arrow, cannonBall, bomb, sapperExplosion, rubble;
	/// <summary>
	/// BuildPrefabs creates both materials, and BuildMainGame passes each one to LevelGenerator as
	/// a one-item list.
	/// </summary>
	static Material grass, chunk;

	/// <summary>
	/// Nothing is built here. Only builder methods are handed to the engine, and each one creates
	/// its objects when it is called.
	/// </summary>
	public static void Register()
	{
		Engine.LayerNames[EdgeLayer] = "Edge";
		Engine.LayerNames[ObstacleLayer] = "Obstacle";
		Engine.LayerNames[DefenseLayer] = "Defense";
		Engine.LayerNames[TroopLayer] = "Troop";
		Engine.LayerNames[BonusLayer] = "Bonus";
		Engine.LayerNames[FenceLayer] = "Fence";
		Engine.BuildPrefabs(BuildPrefabs);
		Engine.AddScene("MainMenu", BuildMainMenu);
		Engine.AddScene("MainGame", BuildMainGame);
	}

	/// <summary>
	/// The camera keeps its default rotation, so from z = -10 it looks along +z toward the origin.
	/// </summary>
	static void BuildMainMenu()
	{
		GameObject camera = Make("Main Camera");
		// The stub's Camera.main returns the first live, active, enabled camera carrying this tag.
		camera.tag = "MainCamera";
		camera.AddComponent<Camera>();
		camera.transform.position = new Vector3(0, 0, -10);

		GameObject menu = Make("MainMenu");
		menu.AddComponent<MainMenuController>();
		GameVersionController version = menu.AddComponent<GameVersionController>();
		version.gameVersion = GameVersion.Demo;
		// The version controller is told that its own object is the main menu object.
		version.mainMenuObject = menu;
	}

	static void BuildMainGame()
	{
		GameObject camera = Make("Main Camera");
		camera.tag = "MainCamera";
		camera.AddComponent<Camera>();
		// The camera stays at the origin and is tilted 45 degrees about x. The level generator is
		// not shown moving it.
		camera.transform.rotation = Quaternion.Euler(45, 0, 0);

		// The picture-in-picture camera is left untagged, so Camera.main never returns it.
		GameObject pip = Make("PipCamera");
		pip.AddComponent<Camera>();
		pip.AddComponent<PipHandler>();

		GameObject game = Make("MainGame");
		MainGameController controller = game.AddComponent<MainGameController>();
		controller.TutorialArrow = tutorialArrow;
		controller.MinionSpawn = minionSpawn;
		controller.MinionDeath = minionDeath;
		controller.TowerDeath = towerDeath;
		controller.SpawnArrow = heroArrow;
		LevelGenerator generator = game.AddComponent<LevelGenerator>();
		// Only the open-style rules are set on the generation rules.
		generator.Rules = new LevelGenerationRules { OpenStyleMapRules = OpenStyleRules() };
		generator.innerFloorTile = innerFloorTile;
		generator.edgeFloorTile = edgeFloorTile;
		generator.edge = edge;
		generator.singleBumper = singleBumper;
		generator.fence = fence;
		generator.fenceCorner = fenceCorner;
		generator.gate = gate;
		generator.castle = castle;
		generator.arrowTower = arrowTower;
		generator.cannonTower = cannonTower;
		generator.smallObstacle = smallObstacle;
		generator.largeObstacle = largeObstacle;
		generator.island = island;
		generator.rangeNotice = rangeNotice;
		generator.grassTextures = new List<Material> { grass };
		generator.chunkTextures = new List<Material> { chunk };
		game.AddComponent<PathFinding>();

		Make("SkyBox").AddComponent<SkyBox>();
	}

	static void BuildPrefabs()
	{
		// AddComponent returns the component, and its gameObject property is the object that gets
		// registered.
		Engine.AddResource("BattleRecruits/SaveContainer", Make("SaveContainer").AddComponent<SaveContainer>().gameObject);
		GameObject soundTool = Make("SoundTool");
		soundTool.AddComponent<SoundTool>();
		soundTool.AddComponent<AudioSource>();
		Engine.AddResource("BattleRecruits/SoundTool", soundTool);
		Engine.AddResource("BattleRecruits/InputHandler", Make("InputHandler").AddComponent<InputHandler>().gameObject);
		FoilDraw foil = Make("FoilDraw").AddComponent<FoilDraw>();
		// The two GraphicItem prefabs are root objects of their own, not children of FoilDraw.
		foil.GraphicItemPF = Make("GraphicItem").AddComponent<GraphicItem>().gameObject;
		foil.UIRequiringGraphicItemPF = Make("UIGraphicItem").AddComponent<GraphicItem>().gameObject;
		foil.outgoingFont = new GUIStyle { font = AssetController.THWACK };
		foil.SliderSkin = new GUISkin();
		Engine.AddResource("BattleRecruits/FoilDraw", foil.gameObject);

		grass = new Material { name = "Grass" };
		chunk = new Material { name = "Chunk" };
		// BuildEffects has to run before BuildDefenses, which reads rubble and sapperExplosion.
		BuildEffects();
		BuildLevelPieces();
		BuildDefenses();
		HeroDataHub heroes = Make("HeroDataHub").AddComponent<HeroDataHub>();
		heroes.HeroDataDrops = Heroes();
		Engine.AddResource("BattleRecruits/HeroDataHub", heroes.gameObject);
		TroopDataHub troops = Make("TroopDataHub").AddComponent<TroopDataHub>();
		troops.TroopDataDrops = Troops();
		// The Wight gets fixed stats after it is made: it cannot be turned into a wight itself, it
		// starts at full health (3 of 3) and it deals 2 damage per second.
		troops.Wight = Troop("Wight", null, 0);
		TroopScript wight = troops.Wight.GetComponent<TroopScript>();
		wight.Wightable = false;
		wight.MaxHealth = wight.Health = 3;
		wight.DamagePerSecond = 2;
		troops.BonusGem = BonusGem();
		Engine.AddResource("BattleRecruits/TroopDataHub", troops.gameObject);
	}

	static void BuildEffects()
	{
		// Each effect lives 0.5 seconds, except the tower death effect, which lives 1 second. Only
		// minion effects get a Billboard.
		minionSpawn = Effect("MinionSpawn", 0.5f);
		minionSpawn.AddComponent<Billboard>();
		minionDeath = Effect("MinionDeath", 0.5f);
		minionDeath.AddComponent<Billboard>();
		towerDeath = Effect("TowerDeath", 1f);
		rubble = Make("Rubble");
		Model(rubble);
		sapperExplosion = Make("SapperExplosion");
		sapperExplosion.AddComponent<SapperExplosion>();
		// This makes the chain SapperExplosion > Blast > Model, with the Animator on the innermost
		// Model.
		Model(Make("Blast", sapperExplosion)).AddComponent<Animator>();
		tutorialArrow = Make("TutorialArrow");
		tutorialArrow.AddComponent<TutorialArrow>();
		Model(tutorialArrow);
		heroArrow = Make("HeroArrow");
		heroArrow.AddComponent<HeroArrow>();
		Model(heroArrow);
	}

	static void BuildLevelPieces()
	{
		innerFloorTile = Make("InnerFloor");
		Model(Make("Tile", innerFloorTile), "Grass");
		edgeFloorTile = Make("EdgeFloor");
		// Resulting hierarchy: EdgeFloor > Cliff > Tile, and the Tile holds both a Grass model and
		// a Chunk model.
		GameObject edgeTile = Make("Tile", Make("Cliff", edgeFloorTile));
		Model(edgeTile, "Grass");
		Model(edgeTile, "Chunk");

		edge = Make("Edge", null, "Edge", EdgeLayer);
		edge.AddComponent<Edge>();
		// The collider is 0.5 wide in x, 1 deep in z and 1 tall.
		Box(edge, 0.5f, 1f);
		singleBumper = Make("Bumper", null, "Edge", EdgeLayer);
		Edge bumper = singleBumper.AddComponent<Edge>();
		bumper.safety = true;
		// The bumper names edge as its replacement, so edge has to be made before it.
		bumper.replacement = edge;
		Model(singleBumper).AddComponent<Animator>();
		Box(singleBumper, 0.5f, 1f);

		fence = Make("Fence", null, "Fence", FenceLayer);
		fence.AddComponent<Fence>();
		Model(fence);
		Box(fence, 1f, 1f);
		fenceCorner = Make("FenceCorner", null, "Fence", FenceLayer);
		fenceCorner.AddComponent<Fence>();
		Model(fenceCorner);
		Box(fenceCorner, 1f, 1f);

		// One Crater object serves as the litter for both obstacle sizes.
		GameObject crater = Make("Crater");
		Model(crater);
		// Obstacle sizes 1 and 2 give square box colliders of 1 x 1 and 2 x 2.
		smallObstacle = Obstacle("SmallObstacle", 1f, crater);
		largeObstacle = Obstacle("LargeObstacle", 2f, crater);

		island = Make("Island");
		island.AddComponent<IslandsChoice>();
		// The island gets four models named Rock0 to Rock3.
		for (int i = 0; i < 4; i++)
			Model(island, "Rock" + i);

		rangeNotice = Make("RangeNotice");
		rangeNotice.AddComponent<TowerWarning>();
		Model(rangeNotice, "WarningYellow");
		Model(rangeNotice, "WarningRed");
	}

	static void BuildDefenses()
	{
		// Arrows and cannon balls carry the Projectile tag but stay on layer 0.
		arrow = Make("Arrow", null, "Projectile");
		arrow.AddComponent<Projectile>();
		Model(arrow);
		Sphere(arrow, 0.2f);
		cannonBall = Make("CannonBall", null, "Projectile");
		Projectile ball = cannonBall.AddComponent<Projectile>();
		ball.Explosive = true;
		// The ball explodes over a range of 1.5 and leaves a SapperExplosion where it hits.
		ball.ExplosionRange = 1.5f;
		ball.spawnObjAfterHit = sapperExplosion;
		Model(cannonBall);
		Sphere(cannonBall, 0.3f);
		bomb = Make("Bomb");
		UnguidedProjectile thrown = bomb.AddComponent<UnguidedProjectile>();
		thrown.Explosive = true;
		thrown.ExplosionPF = sapperExplosion;
		thrown.ExplosionSound = new AudioClip("Bomb_Explosion");
		Model(bomb);
		Sphere(bomb, 0.3f);

		gate = Make("Gate", null, "Defense", DefenseLayer);
		// The gate's collider is 1 in x by 2 in z. Its width and height fields are set to 2 and 1
		// right below.
		Defenses gateDefense = Defense<Defenses>(gate, 1f, 2f);
		gateDefense.width = 2;
		gateDefense.height = 1;
		castle = Make("Castle", null, "Defense", DefenseLayer);
		Defenses keep = Defense<Defenses>(castle, 2f, 2f);
		keep.isCastle = true;
		keep.projectile = arrow;
		// The castle is the only defense given its own MaxHealth, which is 8. It fires arrows like
		// the arrow tower.
		keep.MaxHealth = 8f;
		arrowTower = Make("ArrowTower", null, "Defense", DefenseLayer);
		Defense<Defenses>(arrowTower, 2f, 2f).projectile = arrow;
		cannonTower = Make("CannonTower", null, "Defense", DefenseLayer);
		Defense<Cannon>(cannonTower, 2f, 2f).projectile = cannonBall;
		// Child 0 is the "Model" object that Defense added to the tower, so Barrel hangs under
		// that model. This line must come after the Defense call.
		Make("Barrel", cannonTower.transform.GetChild(0).gameObject).AddComponent<Animator>();
	}

	/// <summary>
	/// The new() constraint is there because AddComponent requires it. Sound names come from the
	/// object's name, so "ArrowTower" gets "ArrowTower_Destroy" and "ArrowTower_Fire".
	/// </summary>
	static T Defense<T>(GameObject tower, float sizeX, float sizeZ) where T : Defenses, new()
	{
		T defense = tower.AddComponent<T>();
		defense.Rubble = rubble;
		defense.destroySound = new AudioClip(tower.name + "_Destroy");
		defense.fireSound = new AudioClip(tower.name + "_Fire");
		Model(tower);
		Box(tower, sizeX, sizeZ);
		return defense;
	}

	static GameObject Obstacle(string name, float size, GameObject crater)
	{
		// The obstacle holds a Litter component that points at the crater, and a Pieces child with
		// three models named Piece0 to Piece2.
		GameObject obstacle = Make(name, null, "Obstacle", ObstacleLayer);
		obstacle.AddComponent<Litter>().litter = crater;
		GameObject pieces = Make("Pieces", obstacle);
		for (int i = 0; i < 3; i++)
			Model(pieces, "Piece" + i);
		Box(obstacle, size, size);
		return obstacle;
	}

	static GameObject Effect(string name, float timeToLive)
	{
		GameObject effect = Make(name);
		effect.AddComponent<ParticleBuddy>().timeToLive = timeToLive;
		Model(effect);
		return effect;
	}

	static GameObject BonusGem()
	{
		// The gem sits on the Bonus layer and gets a 1 x 1 box collider.
		GameObject gem = Make("BonusGem", null, "Bonus", BonusLayer);
		gem.AddComponent<BonusGem>().CollectSound = new AudioClip("Gem_Collect");
		Model(gem).AddComponent<Animator>();
		Box(gem, 1f, 1f);
		return gem;
	}

	static GameObject Make(string name, GameObject parent = null, string tag = "Untagged", int layer = 0)
	{
		// With no arguments the object is untagged and on layer 0.
		GameObject made = new GameObject(name);
		made.tag = tag;
		made.layer = layer;
		// The implicit bool check skips a parent that is null or destroyed. Because the stub's
		// parent setter keeps the world position, the new object stays at the world origin.
		if (parent)
			made.transform.parent = parent.transform;
		return made;
	}

	// a blank placeholder model under parent
	static GameObject Model(GameObject parent, string name = "Model")
	{
		// The model is only a MeshRenderer. No mesh or material is assigned.
		GameObject model = Make(name, parent);
		model.AddComponent<MeshRenderer>();
		return model;
	}

	static void Box(GameObject owner, float sizeX, float sizeZ)
	{
		BoxCollider box = owner.AddComponent<BoxCollider>();
		// The box is 1 tall, and its center is raised 0.5, so it spans y from 0 to 1 above the
		// owner's origin.
		box.size = new Vector3(sizeX, 1f, sizeZ);
		box.center = new Vector3(0, 0.5f, 0);
	}

	static void Sphere(GameObject owner, float radius)
	{
		SphereCollider sphere = owner.AddComponent<SphereCollider>();
		// Sphere colliders are triggers, centered 0.5 above the origin like the boxes.
		sphere.isTrigger = true;
		sphere.radius = radius;
		sphere.center = new Vector3(0, 0.5f, 0);
	}

	static Texture2D Art(string name, int width, int height)
	{
		// No pixels are set, so the texture keeps the size and name it was given.
		Texture2D texture = new Texture2D(width, height);
		texture.name = name;
		return texture;
	}
}
