/*
 * Runs one level of the game scene. Awake builds either a normal or a tutorial level, places the
 * hero, queues the level intro and builds the HUD. After that, Update and LateUpdate refresh the
 * HUD, feed queued wights, step the tutorial and move the camera every frame. The static GameState
 * is the shared state machine that nearly every method branches on: LevelIntro, then an optional
 * TroopIntro, then InMotion, with side paths through Paused, TutorialPause, DefeatPan/SaveMeIntro
 * and VictoryPan/VictoryScreen. On-screen items are FoilDraw GraphicItems kept in Draws and
 * removed in groups by tag, and timed transitions run through the WaitThenAction coroutine.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MainGameController : MonoBehaviour {	
	/// <summary>
	/// Upper bound for the Shakes property; any value assigned to Shakes is clamped into 0..3.
	/// </summary>
	private const float maxShakes = 3.0f;
	//------------------------------Tutorial related constants
	private const float tutorialFirstTroopPickupMessageMinDelay = 3.0f;
	/// <summary>
	/// Minimum seconds of timeSinceStart the blue-compass message stays up before the tutorial may
	/// move past COLLECTING2.
	/// </summary>
	private const float tutorialBlueCompassMessageMinDelay = 3.0f;
	//-END----------------------------Tutorial related constants
	private delegate void AfterWaitAction();
	
	// Play related variables
	public static HeroData PlayHeroData;
	
	// Instance reference
	public static MainGameController Controller;
	
	// Game setup variables
	public float eggDelay = 4.0f;
	/// <summary>
	/// Target of the victory camera pan; this class only reads it.
	/// </summary>
	public static Vector3 lastCastle;
	
	// Miscallaneous variables
	public static int _CastlesAlive = 0;
	
	// Runtime variables
	private float panSpeed;
	/// <summary>
	/// Camera move speed for the victory pan, derived the same way as panSpeed.
	/// </summary>
	private float victorymoveSpeed;
	/// <summary>
	/// True only during the victory pan; while set, ManageCamera stops following the hero.
	/// </summary>
	private bool panning;
	/// <summary>
	/// Seconds left in the victory pan; when it reaches zero the victory screen is built.
	/// </summary>
	private float panningCount;
	private AfterWaitAction doAfterWait;
	/// <summary>
	/// Countdown shared by every WaitThenAction; each call resets it, and SaveTimer displays it.
	/// </summary>
	private float waitTimer;
	
	//-----------------------------Tutorial related variables
	private float tutorialFirstTroopPickupMessageDelayStartTime = 0.0f;
	/// <summary>
	/// Absolute timeSinceStart value before which COLLECTING1 cannot advance.
	/// </summary>
	private float tutorialFirstTroopPickupMessageDelayEndTime = 0.0f;
	private float tutorialBlueCompassMessageDelayStartTime = 0.0f;
	/// <summary>
	/// Absolute timeSinceStart value before which COLLECTING2 cannot advance.
	/// </summary>
	private float tutorialBlueCompassMessageDelayEndTime = 0.0f;
	//-END--------------------------Tutorial related variables
	
	// Draw related variables
	public static float timeSinceStart = 0;
	private GraphicItem TimeText;
	private GraphicItem BattleGemText;
	private GraphicItem SaveTimer;
	private GraphicItem LineUnits;
	private GraphicItem ClockText;
	private GraphicItem ResumeButton;
	private GraphicItem QuitButton;
	private GraphicItem ResumeLabel;
	private GraphicItem QuitLabel;
	private GraphicItem AttackIcon;
	private GraphicItem AbilityIcon;
	private GraphicItem TutorialText;
	private GraphicItem TutorialPointer;
	private GraphicItem TutorialNoBack;
	/// <summary>
	/// timeSinceStart value until which the tutorial no-backwards warning stays visible.
	/// </summary>
	private float tutorialNoBackTime;
	/// <summary>
	/// Design-space rect shared by the ability icon, the pause-menu quit button, the victory menu
	/// button and the tutorial pointer; SetDPad moves it.
	/// </summary>
	private Rect abilitySpot = new Rect(0,0,0,0);
	/// <summary>
	/// Design-space rect shared by the attack icon, the resume and next-level buttons and the
	/// tutorial pointer.
	/// </summary>
	private Rect attackSpot = new Rect(0,0,0,0);
	private GraphicItem PauseButton;
	private GraphicItem SoundSlider;
	private GraphicItem MusicSlider;
	private GraphicItem WarningToggleButton;
	private GraphicItem DPadToggleButton;
	private GraphicItem ZoomLevel;
	private GraphicItem HealthBar;
	private GraphicItem AbilityBar;
	private GraphicItem ReadyText;
	[HideInInspector]
	public GraphicItem dPadUpButton;	// internal
	[HideInInspector]
	public GraphicItem dPadDownButton;	// internal
	[HideInInspector]
	public GraphicItem dPadLeftButton;	// internal
	[HideInInspector]
	public GraphicItem dPadRightButton;	// internal
	/// <summary>
	/// Full bar width in design pixels; health and ability fills are this width times a 0..1
	/// fraction.
	/// </summary>
	private float barWidth = 400.0f;
	/// <summary>
	/// Every GraphicItem this controller tracks; FoilDraw.ClearDraws returns a filtered list, so
	/// the result must be assigned back here.
	/// </summary>
	private List<GraphicItem> Draws = new List<GraphicItem>();

	// Pool variables
	private List<GameObject> MinionSpawns = new List<GameObject>();
	private List<GameObject> MinionDeaths = new List<GameObject>();
	
	// Reference variables
	private LevelGenerator levelGenerator;
	private PathFinding pathFinding;
	/// <summary>
	/// Troop types SpawnEgg picks from, filled by SetEggs or SetTutorialEggs before any spawn.
	/// </summary>
	private List<TroopData> spawnableEggs = new List<TroopData>();
	[HideInInspector]
	public List<TroopScript> fightingEggs = new List<TroopScript>();
	[HideInInspector]
	public List<Defenses> defenses = new List<Defenses>();
	private HeroScript player;
	
	//------------------------Glows and special effects-(other glows are in script data hubs)
	public GameObject TutorialArrow;
	public GameObject MinionSpawn;
	private GameObject TutorialArrowObj;
	public GameObject MinionDeath;
	public GameObject TowerDeath;
	//-END-----------------------Glows and special effects-(other glows are in script data hubs)
	
	private TroopData introTroop;
	public GameObject SpawnArrow;
	/// <summary>
	/// Recomputed from the saved zoom level on every LateUpdate, so any value set in the inspector
	/// is overwritten.
	/// </summary>
	public Vector3 normalCameraOffset = Vector3.zero;
	private Vector3 extraCameraOffset = Vector3.zero;
	/// <summary>
	/// Point the camera turns toward during the victory pan; it starts at the hero and moves toward
	/// the last castle.
	/// </summary>
	public Vector3 currentLookAt = Vector3.zero;
	/// <summary>
	/// Once set, SpawnEgg rejects every SuperUnit pick, so at most one super unit spawns per level.
	/// </summary>
	private bool SuperUnitSpawned;
	/// <summary>
	/// Wights still queued by SpawnActiveWight; HandleActiveWightSpawn spends them two per frame.
	/// </summary>
	private int amountOfActWightsLeft;
	
	public static MainGameState GameState = MainGameState.NotInGame;
	/// <summary>
	/// Castle count that other scripts update; setting it to zero while InMotion starts the victory
	/// sequence.
	/// </summary>
	public static int CastlesAlive
	{
		get
		{
			return _CastlesAlive;
		}
		set
		{
			_CastlesAlive = value;
			// Only InMotion counts, so the zero written in Awake while NotInGame does not trigger
			// a win.
			if(_CastlesAlive == 0 && GameState == MainGameState.InMotion)
			{
				Controller.BeAWinner();
			}
		}
	}
	private float _Shakes;
	/// <summary>
	/// For example, assigning 5 stores 3 and assigning -1 stores 0.
	/// </summary>
	public float Shakes{get{return _Shakes;}set{_Shakes = Mathf.Clamp(value,0,maxShakes);}}
	
	/// <summary>
	/// Cached in Awake; ManageCamera and BeAWinner move this camera.
	/// </summary>
	public static Camera MainCamera;
	
	void Awake()
	{	
		// Flushes PlayerPrefs and stats at the start of each scene load.
		PlayerPrefs.Save();
		StatContainer.Save();
		// StartTutorial runs before the OnTutorial check below, so anything it sets already
		// applies to the choice of branch.
		if(TutorialHandler.TutorialFlag)
			TutorialHandler.StartTutorial ();
		// GameState is reset before CastlesAlive = 0, because the static state can still be
		// InMotion from the previous scene and the setter would otherwise call BeAWinner.
		GameState = MainGameState.NotInGame;
		// Must be set before anything reads the static Controller, including the CastlesAlive
		// setter on the next line.
		Controller = this;
		CastlesAlive = 0;
		timeSinceStart = 0;
		Application.targetFrameRate = 60;//better fps on mobile, preferably 60, 30
		
		// LevelGenerator and PathFinding must sit on the same GameObject; a missing component
		// makes the next line throw.
		levelGenerator = GetComponent<LevelGenerator>();
		levelGenerator.controller = this;
		pathFinding = GetComponent<PathFinding>();

		if(PlayHeroData == null)
			PlayHeroData = HeroDataHub.HeroDataInfo[0];
		// Level Generation of non-tutorial level.
		if(!TutorialHandler.OnTutorial)
		{
			// The order matters: the egg list must exist before the intro spawns, SetCharacter
			// needs the generated playerSpace, and the HUD needs player.HealthMax.
			SetEggs();
			GameVersionController.EnforceDemoLevelLimitIfApplicable();
			levelGenerator.GenerateOnLevel();
			SetCharacter();
			SetUpLevelIntro();
			SetUpInitialDraws();
			// Only normal levels start the repeating spawner here; the tutorial starts it when it
			// reaches its ATTACK step.
			StartCoroutine(EggTimer());
		}
		// Level Generation of tutorial is distinct from generating a non-tutorial game
		else
		{
			// Tutorial spawns draw only from level-0 troops, and no intro troop is picked.
			SetTutorialEggs();
			GameVersionController.EnforceDemoLevelLimitIfApplicable();
			levelGenerator.GenerateTutorial();
			SetCharacter();
			SetUpLevelIntro();
			SetUpInitialDraws();
		}
		// Runs after the HUD exists so the saved d-pad setting can reposition the attack and
		// ability icons.
		SetDPad(SaveContainer.DPad);
		PreloadParticles();
		MainCamera = Camera.main;
		// Starts the per-level counters that the victory screen shows later.
		StatContainer.NewLevel();
	}
	
	/// <summary>
	/// Replaces any existing hero with a fresh one at the generator's spawn point, with full health
	/// and the saved level. Used at level start and again after a save-me.
	/// </summary>
	public void SetCharacter()
	{
		//Destroy current hero object
		if(player)
			Destroy(player.gameObject);
		
		//Instantiate new hero object and set its stuff for the level
		player = ((GameObject)Instantiate(PlayHeroData.GamePF,levelGenerator.playerSpace,Quaternion.Euler(0,180,0))).GetComponent<HeroScript>();
		player.HealthMax = PlayHeroData.Health;
		player.Health = player.HealthMax;
		// Hero level is stored as a float under the hero's name and truncated to an int.
		player.Level = (int)SaveContainer.GetFloatValue(PlayHeroData.HeroName,"level");
		player.SetCustom();
		// Published statically so other scripts and HandleActiveWightSpawn can reach the current
		// hero.
		HeroScript.CurrentHero = player;
	}
	
	/// <summary>
	/// Builds the random spawn pool for the current PlayLevel. For example, at level 5 every
	/// CanSpawnRandomly troop with EarliestLevel up to 5 is added. A troop with EarliestLevel
	/// exactly 5 and no saved "introwatch" flag becomes introTroop; if several qualify, the last
	/// one in the list wins.
	/// </summary>
	private void SetEggs()
	{
		spawnableEggs.Clear();
		foreach(TroopData TD in TroopDataHub.TroopDataInfo)
		{
			if(TD.CanSpawnRandomly && TD.EarliestLevel <= SaveContainer.PlayLevel)
			{
				if(TD.EarliestLevel == SaveContainer.PlayLevel && !TutorialHandler.OnTutorial && !SaveContainer.GetBoolValue(TD.TroopName,"introwatch"))
				{	
					introTroop = TD;
				}
				spawnableEggs.Add(TD);
			}
		}
	}
	
	/// <summary>
	/// Tutorial pool: only random-spawn troops whose EarliestLevel is 0.
	/// </summary>
	private void SetTutorialEggs()
	{
		spawnableEggs.Clear();
		foreach(TroopData TD in TroopDataHub.TroopDataInfo)
		{
			if(TD.CanSpawnRandomly && TD.EarliestLevel == 0)
			{
				spawnableEggs.Add(TD);
			}
		}
	}
	
	/// <summary>
	/// Debug-build keys: A and D step PlayLevel down (not below 0) or up, R reloads the scene, O
	/// zeroes every defense's health and U sets a shake. Because of the else-if chain, only one key
	/// acts per frame.
	/// </summary>
	void HandleTestGenInput()
	{
		if(Input.GetKeyDown(KeyCode.A))
		{
			SaveContainer.PlayLevel--;
			if(SaveContainer.PlayLevel < 0)
				SaveContainer.PlayLevel = 0;
		}
		else if(Input.GetKeyDown(KeyCode.D))
		{
			SaveContainer.PlayLevel++;
		}
		else if(Input.GetKeyDown(KeyCode.R))
		{
			Application.LoadLevel("MainGame");
		}
		else if(Input.GetKeyDown(KeyCode.O))
		{
			foreach(Defenses D in defenses)
				if(D)
					D.Health = 0;
		}
		else if(Input.GetKeyDown(KeyCode.U))
		{
			Shakes = 1;
		}
	}
	
	void Update () {
		if(Debug.isDebugBuild)
			HandleTestGenInput();
		// GetKey fires on every frame the key is held, but VerifyAndPause acts only from InMotion,
		// so holding Escape opens the menu once.
		if(Input.GetKey(KeyCode.Escape))
		{
			VerifyAndPause();
		}
		if(GameState == MainGameState.InMotion)
		{
			// The timer stops in every state except InMotion, including pause, intros and the
			// tutorial pause.
			timeSinceStart+= Time.deltaTime;
		}
		ManageDynamicDraws();
		HandleActiveWightSpawn();
		if(TutorialHandler.OnTutorial)
			HandleTutorials();
	}
	
	/// <summary>
	/// The camera is placed in LateUpdate, after the hero has moved in Update.
	/// </summary>
	void LateUpdate ()
	{
		ManageCamera();
	}
	
	/// <summary>
	/// Pushes current game state into the HUD items every frame. Each item is null-checked because
	/// many are created only later, such as the pause-menu sliders and the tutorial warning.
	/// </summary>
	void ManageDynamicDraws()
	{
		// Clock texts refresh only every 30th frame, which is about twice a second at the 60 fps
		// target.
		if(Time.frameCount%30 == 0)
		{
			if(TimeText)
				TimeText.Text = Mathf.Floor(timeSinceStart/60).ToString() + ":" + (Mathf.Floor(timeSinceStart%60)<10?"0":string.Empty) + Mathf.Floor(timeSinceStart%60).ToString();
			if(ClockText)
				ClockText.Text = string.Format("{0:t}",System.DateTime.Now);
		}
		// CalculationNumber caches the last value shown, so the string is rebuilt only when the
		// gem count changes.
		if(BattleGemText && BattleGemText.CalculationNumber != SaveContainer.BattleGems)
		{
			BattleGemText.Text = "BATTLE GEMS: " + SaveContainer.BattleGems.ToString();
			BattleGemText.CalculationNumber = SaveContainer.BattleGems;
		}
		if(ZoomLevel)
		{
			// The zoom slider exists only in the pause menu; its value is saved here and read by
			// ManageCamera.
			SaveContainer.ZoomLevel = ZoomLevel.CheckValue;
		}
		if(HealthBar)
		{
			// Fill width is proportional to health; for example, 3 of 5 health gives 400 ×
			// widthPercentage × 0.6.
			HealthBar.Location = new Rect(HealthBar.Location.x,HealthBar.Location.y,barWidth*FoilDraw.widthPercentage*(player.Health/(float)player.HealthMax),HealthBar.Location.height);
			// Green at full health, red at exactly 1, yellow otherwise.
			if(player.Health == player.HealthMax)
				HealthBar.BoxImage = FoilDraw.greenPixel;
			else if(player.Health == 1)
				HealthBar.BoxImage = FoilDraw.redPixel;
			else
				HealthBar.BoxImage = FoilDraw.yellowPixel;
		}
		if(AbilityBar)
		{
			// Fill width follows AbilityCD divided by AbilityMax, so the bar is full when the
			// ability is ready.
			AbilityBar.Location = new Rect(AbilityBar.Location.x,AbilityBar.Location.y,barWidth*FoilDraw.widthPercentage*(player.AbilityCD/player.AbilityMax),AbilityBar.Location.height);
			if(player.AbilityCD == player.AbilityMax)
			{
				AbilityBar.BoxImage = FoilDraw.bluePixel;
				if(ReadyText)
					ReadyText.Text = "READY!";
			}
			else
			{
				AbilityBar.BoxImage = FoilDraw.bluePixel;
				if(ReadyText)
					ReadyText.Text = string.Empty;
			}
		}
		if(SaveTimer)
		{
			// Shows the rounded-up remaining seconds; for example, 4.2 shows "5", and a negative
			// timer shows "0".
			SaveTimer.Text = Mathf.Max(0,Mathf.Ceil(waitTimer)).ToString();
		}
		if(AbilityIcon)
		{
			if(GameState != MainGameState.Paused && GameState != MainGameState.VictoryScreen)
			{
				AbilityIcon.gameObject.SetActive(true);
				// The enabled icon appears only when the ability is fully charged and either needs
				// no attack or troops are already fighting.
				AbilityIcon.TextureToDraw = player.AbilityCD == player.AbilityMax && (!player.AbilityRequiresAttack || (player.AbilityRequiresAttack && fightingEggs.Count > 0))?PlayHeroData.MainGameActiveEnabled:PlayHeroData.MainGameActiveDisabled;
			}
			else
			{
				AbilityIcon.gameObject.SetActive(false);
			}
		}
		if(LineUnits)
		{
			if(GameState != MainGameState.Paused)
			{
				LineUnits.gameObject.SetActive(true);
				// Shows how many troops currently follow the hero, rebuilding the text only when
				// the count changes.
				if(LineUnits.CalculationNumber != player.Eggs.Count)
				{
					LineUnits.Text = player.Eggs.Count.ToString();
					LineUnits.CalculationNumber = player.Eggs.Count;
				}
			}
			else
			{
				LineUnits.gameObject.SetActive(false);
			}
		}
		if(AttackIcon)
		{
			if(GameState != MainGameState.Paused && GameState != MainGameState.VictoryScreen)
			{
				AttackIcon.gameObject.SetActive(true);
				// The attack icon greys out when no troops are following.
				AttackIcon.TextureToDraw = player.Eggs.Count > 0?AssetController.Btn_Attack:AssetController.Btn_Attack_Grey;
			}
			else
			{
				AttackIcon.gameObject.SetActive(false);
			}
		}
		// The pause button is shown only while InMotion.
		if(PauseButton)
		{
			if(GameState == MainGameState.InMotion)
			{
				PauseButton.gameObject.SetActive(true);
			}
			else
			{
				PauseButton.gameObject.SetActive(false);
			}
		}
		if(WarningToggleButton)
		{
			WarningToggleButton.TextureToDraw = SaveContainer.Warnings?AssetController.Btn_MainMenu_Base:AssetController.Btn_MainMenu_Grey;
		}
		if(DPadToggleButton)
		{
			DPadToggleButton.TextureToDraw = SaveContainer.DPad?AssetController.Btn_MainMenu_Base:AssetController.Btn_MainMenu_Grey;
		}
		if(dPadUpButton != null)
		{
			dPadUpButton.TextureToDraw = dPadUpButton.PressDown ? AssetController.Btn_DDpad_Up_Press : AssetController.Btn_DDpad_Up;
		}
		if(dPadDownButton != null)
		{
			dPadDownButton.TextureToDraw = dPadDownButton.PressDown ? AssetController.Btn_DDpad_Down_Press : AssetController.Btn_DDpad_Down;
		}
		if(dPadLeftButton != null)
		{
			dPadLeftButton.TextureToDraw = dPadLeftButton.PressDown ? AssetController.Btn_DDpad_Left_Press : AssetController.Btn_DDpad_Left;
		}
		if(dPadRightButton != null)
		{
			dPadRightButton.TextureToDraw = dPadRightButton.PressDown ? AssetController.Btn_DDpad_Right_Press : AssetController.Btn_DDpad_Right;
		}
		if(TutorialNoBack)
		{
			// The warning stays visible until tutorialNoBackTime, which TutorialNoBackWarning
			// sets.
			if(timeSinceStart > tutorialNoBackTime)
			{
				TutorialNoBack.gameObject.SetActive(false);
			}
			else
			{
				TutorialNoBack.gameObject.SetActive(true);
			}
		}
		if(SoundSlider)
		{
			// The sliders apply volume live while the pause menu is open.
			SoundTool.SoundVolume = SoundSlider.CheckValue;
		}
		if(MusicSlider)
		{
			SoundTool.MusicVolume = MusicSlider.CheckValue;
		}
	}
	
	/// <summary>
	/// Follows the hero, or performs the victory pan when one is running.
	/// </summary>
	void ManageCamera()
	{
		// The offset is diagonal up and back; for example, zoom 8 gives (0, 8, -8).
		normalCameraOffset = new Vector3(0,SaveContainer.ZoomLevel,-SaveContainer.ZoomLevel);
		extraCameraOffset = new Vector3(0,PipHandler.pullOutAmount,-PipHandler.pullOutAmount);
		if(!panning)
		{
			if(GameState != MainGameState.VictoryScreen)
				MainCamera.transform.position = Vector3.Lerp(MainCamera.transform.position,normalCameraOffset+extraCameraOffset+player.positionVector,0.8f);
		}
		else
		{
			// When the pan time runs out, clearing panning ensures SetUpVictoryDraws runs exactly
			// once.
			if(panningCount <= 0)
			{
				GameState = MainGameState.VictoryScreen;
				panning = false;
				SetUpVictoryDraws();
			}
			else
			{
				panningCount -= Time.deltaTime;
				// Aims at 10 units above the castle plus the zoom offset; with the speeds from
				// BeAWinner, both camera and look-at arrive in about 2.5 seconds.
				MainCamera.transform.position = Vector3.MoveTowards(MainCamera.transform.position,lastCastle+Vector3.up*10+normalCameraOffset,victorymoveSpeed*Time.deltaTime);
				currentLookAt = Vector3.MoveTowards(currentLookAt,lastCastle,panSpeed*Time.deltaTime);
				MainCamera.transform.LookAt(currentLookAt);
			}
		}
	}
	
	/// <summary>
	/// Starts a level or a restart: plays intro music, spins defenses, places two starting troops
	/// on normal levels, then calls GetInToTheGroove after 2.5 s (3.5 s in the tutorial).
	/// </summary>
	public void SetUpLevelIntro()
	{
		GameState = MainGameState.LevelIntro;
		SoundTool.PlayMusic(AssetController.Menu_Mellow_Loop1,true);
		foreach(Defenses D in defenses)
		{//so they're at "start speed"
			D.NowSpin();
		}
		if(!TutorialHandler.OnTutorial)
		{
			SpawnEgg();
			SpawnEgg();
		}
		StartCoroutine(WaitThenAction(delegate{GetInToTheGroove();},TutorialHandler.OnTutorial?3.5f:2.5f));
	}
	
	/// <summary>
	/// Builds the persistent "Initial" HUD in design-space coordinates: portrait, timer, clock,
	/// level, gems, attack and ability buttons, and health and ability bars. Negative numbers
	/// appear to be draw layers.
	/// </summary>
	void SetUpInitialDraws()
	{
		// This draw is placed here since it is the hero portrait, but i want to keep it a hidden rescue for emergency testing levels.
		if(Debug.isDebugBuild)
			Draws.Add(FoilDraw.Button(new Rect(-48,-48,PlayHeroData.MainGamePortrait.width*1.5f,PlayHeroData.MainGamePortrait.height*1.5f),PlayHeroData.MainGamePortrait,delegate{SaveContainer.PlayLevel++;Application.LoadLevel("MainGame");},true,"Initial"));
		else
			Draws.Add(FoilDraw.Texture(new Rect(-48,-48,PlayHeroData.MainGamePortrait.width*1.5f,PlayHeroData.MainGamePortrait.height*1.5f),PlayHeroData.MainGamePortrait,true,"Initial"));
		
		Draws.Add(FoilDraw.Texture(new Rect(-48,-48,PlayHeroData.MainGamePortrait.width*1.5f,PlayHeroData.MainGamePortrait.height*1.5f),PlayHeroData.MainGamePortrait,true,"Initial"));
		
		// Time
		TimeText = FoilDraw.Label(new Rect(432,25,160,80),"0:00",Color.white,true,"Initial",Vector2.zero,-120,true,38);
		Draws.Add(TimeText);
		
		// Clock
		ClockText = FoilDraw.Label(new Rect(432,0,160,50),"0:00 AM",Color.white,true,"Initial",Vector2.zero,-120,true,20);
		Draws.Add(ClockText);
		
		// Level
		if(TutorialHandler.OnTutorial)
			Draws.Add(FoilDraw.Label(new Rect(90,40,290,80),"TUTORIAL",Color.white,true,"Initial",new Vector2(),-100,true,28));
		else
			Draws.Add(FoilDraw.Label(new Rect(90,40,290,80),"LEVEL " + SaveContainer.PlayLevel.ToString(),Color.white,true,"Initial",new Vector2(),-100,true,28));
		
		// Battle Gems
		BattleGemText = FoilDraw.Label(new Rect(90,70,290,80),"BATTLE GEMS: " + SaveContainer.BattleGems.ToString(),Color.yellow,true,"Initial",new Vector2(),-100,true,20);
		Draws.Add(BattleGemText);
		
		// Same attack position that SetDPad uses.
		float x = 700;
		float y = 580;
		attackSpot = new Rect(x,y,AssetController.Btn_Attack.width*1.2f,AssetController.Btn_Attack.height*1.2f);
		// The attack button raises HeroScript.AttackCommand; during the tutorial ATTACK step it
		// also releases TutorialPause back to InMotion.
		AttackIcon = FoilDraw.Button(attackSpot,AssetController.Btn_Attack,delegate{HeroScript.AttackCommand = true;
			if(TutorialHandler.TutState == TutorialState.ATTACK)
				GameState = MainGameState.InMotion;},true,"Initial",new Vector2(),-100,true,null,false,false,true);
		Draws.Add(AttackIcon);
		
		// Line Unit Amount
		LineUnits = FoilDraw.Label(new Rect(x,y,AssetController.Btn_Attack.width*1.2f,AssetController.Btn_Attack.height*1.2f),"0",Color.white,true,"Initial",new Vector2(),-101,true,80);
		Draws.Add(LineUnits);
		
		abilitySpot = new Rect(180,580,PlayHeroData.MainGameActiveEnabled.width*1.2f,PlayHeroData.MainGameActiveEnabled.height*1.2f);
		AbilityIcon = FoilDraw.Button(abilitySpot,PlayHeroData.MainGameActiveEnabled,delegate{HeroScript.AbilityCommand = true;},true,"Initial",new Vector2(),-100,true,null,false,false,true);
		Draws.Add(AbilityIcon);
		
		//Bar Backing
		Draws.Add(FoilDraw.Box(new Rect(32,0,barWidth,30),new Color(0,0,0,0.2f),"Initial",-97));
		
		//Health
		HealthBar = FoilDraw.Box(new Rect(32,0,barWidth,30),Color.black,"Initial",-98);
		Draws.Add(HealthBar);
		// Divider ticks between health points; for example, HealthMax 4 puts ticks at x = 132, 232
		// and 332 (32 + i/4 × 400).
		for(int i = 1;i < player.HealthMax;i++)
		{
			Draws.Add(FoilDraw.Box(new Rect(32+i/(float)player.HealthMax*barWidth,0,10,30),new Color(0,0,0,0.4f),"Initial",-99,true));
		}
		
		//Bar Backing
		Draws.Add(FoilDraw.Box(new Rect(32,30,barWidth,30),new Color(0,0,0,0.2f),"Initial",-97));
		
		//Ability
		AbilityBar = FoilDraw.Box(new Rect(32,30,barWidth,30),Color.black,"Initial",-98);
		Draws.Add(AbilityBar);
		
		ReadyText = FoilDraw.Label(new Rect(32,30,barWidth,30),string.Empty,Color.white,true,"Initial",new Vector2(),-99,false,20);
		
		//Pause Button
		PauseButton = FoilDraw.Button(new Vector2(465,660),AssetController.Btn_Pause,delegate{VerifyAndPause();},true);
	}
	
	/// <summary>
	/// After a defeat on levels above 1 outside the tutorial, offers a paid revive with a 5-second
	/// countdown. Otherwise the same scene reloads after 3 seconds.
	/// </summary>
	void SaveMeStart()
	{
		if(SaveContainer.PlayLevel > 1 && !TutorialHandler.OnTutorial)
		{
			Draws.Add(FoilDraw.Label(new Rect(378,200,273,128),"SAVE ME",Color.white,true,"SaveMe",new Vector2(),-100,true,38));
			SaveTimer = FoilDraw.Label(new Rect(378,260,273,128),Mathf.Max(0,Mathf.Floor(waitTimer)).ToString(),Color.white,true,"SaveMe",new Vector2(),-100,true,38);
			Draws.Add(SaveTimer);
			// The button is yellow when affordable and grey otherwise; SaveMeClicked checks the
			// cost again. The cost defaults to 1.
			Draws.Add(FoilDraw.Button(new Rect(378,380,273,88),SaveContainer.BattleGems >= SaveContainer.GetFloatValue(PlayHeroData.HeroName,"savecost",1)?AssetController.Btn_SaveMe_Yellow:AssetController.Btn_MainMenu_Grey,delegate{SaveMeClicked();},true,"SaveMe"));
			Draws.Add(FoilDraw.Label(new Rect(368,380,253,88),SaveContainer.GetFloatValue(PlayHeroData.HeroName,"savecost",1).ToString(),Color.white,true,"SaveMe",new Vector2(),-101,true,38));
			Draws.Add(FoilDraw.Texture(new Rect(378,380,60,60),AssetController.Img_BattleGem,true,"SaveMe",new Vector2(173,15),-101));
			// The state check means a bought save-me, which switches to SaveMeIntro, cancels the
			// drop to the previous level.
			StartCoroutine(WaitThenAction(delegate{if(GameState == MainGameState.DefeatPan)FallALevel();},5));
		}
		else
		{
			// TutorialFlag is set from OnTutorial so a failed tutorial restarts as a tutorial.
			StartCoroutine(WaitThenAction(delegate{TutorialHandler.TutorialFlag = TutorialHandler.OnTutorial;Application.LoadLevel(Application.loadedLevelName);},3));
		}
	}
	
	/// <summary>
	/// Charges the per-hero save cost and revives the hero; when gems are short, nothing happens
	/// and the countdown continues.
	/// </summary>
	void SaveMeClicked()
	{
		float gemCost = SaveContainer.GetFloatValue(PlayHeroData.HeroName,"savecost",1);
		if(SaveContainer.BattleGems >= gemCost)
		{
			SaveContainer.BattleGems -= gemCost;
			// The cost rises by one with each use, for example 1, then 2, then 3.
			SaveContainer.SetFloatValue(PlayHeroData.HeroName,"savecost",gemCost+1);
			Draws = FoilDraw.ClearDraws(Draws,string.Empty,"SaveMe");
			// SaveMeIntro keeps the pending FallALevel callback from firing.
			GameState = MainGameState.SaveMeIntro;
			StatContainer.AddSaveMesUsed();
			// A new hero replaces the fallen one at the spawn point, and play resumes after 3
			// seconds.
			SetCharacter();
			StartCoroutine(WaitThenAction(delegate{GetInToTheGroove();},3.0f));
		}
	}
	
	/// <summary>
	/// Opens the pause menu only from InMotion, so repeated calls from held Escape or
	/// OnApplicationPause do not stack menus. All items are tagged "ClearOnChange", and Resume
	/// clears that tag and returns to InMotion.
	/// </summary>
	public void VerifyAndPause()
	{
		if(GameState == MainGameState.InMotion)
		{
			GameState = MainGameState.Paused;
			Draws.Add(FoilDraw.Box(new Rect(0,0,FoilDraw.basisResolutionWidth,FoilDraw.basisResolutionHeight),new Color(0,0,0,0.4f),"ClearOnChange",-110));
			Draws.Add(FoilDraw.Texture(new Vector2(174.5f,237.5f),AssetController.Img_Pause_Box,false,"ClearOnChange",Vector2.zero,-111));
			Draws.Add(FoilDraw.Label(new Rect(272,209,216,128),"ZOOM",Color.white,true,"ClearOnChange",new Vector2(),-112,true,28));
			// Zoom slider range is 5 to 12, starting at the saved zoom.
			ZoomLevel = FoilDraw.Slider(new Rect(272,299,216,64),null,null,null,"ClearOnChange",5,12,-112,(int)SaveContainer.ZoomLevel);
			Draws.Add(ZoomLevel);
			if(TutorialHandler.OnTutorial)
			{
				// During the tutorial, quit means skip: OnTutorial is cleared and the scene
				// reloads as a normal level.
				QuitButton = FoilDraw.Button(abilitySpot,AssetController.Btn_Quit_Circle,delegate{TutorialHandler.OnTutorial = false;Application.LoadLevel(Application.loadedLevelName);},true,"ClearOnChange",new Vector2(),-112);
				Draws.Add(QuitButton);
				QuitLabel = FoilDraw.Label(abilitySpot,"Skip Tutorial",Color.white,true,"ClearOnChange",new Vector2(),-113,true,20);
				Draws.Add(QuitLabel);
			}
			else
			{
				QuitButton = FoilDraw.Button(abilitySpot,AssetController.Btn_Quit_Circle,delegate{QuitGame();},true,"ClearOnChange",new Vector2(),-112);
				Draws.Add(QuitButton);
				QuitLabel = FoilDraw.Label(abilitySpot,"Main Menu",Color.white,true,"ClearOnChange",new Vector2(),-113,true,20);
				Draws.Add(QuitLabel);			
			}			
			// Resume and quit reuse the attack and ability spots; those icons are hidden while
			// Paused.
			ResumeButton = FoilDraw.Button(attackSpot,AssetController.Btn_Resume_Circle,delegate{Draws = FoilDraw.ClearDraws(Draws,"","ClearOnChange");GameState = MainGameState.InMotion;},true,"ClearOnChange",new Vector2(),-112);
			Draws.Add(ResumeButton);
			ResumeLabel = FoilDraw.Label(attackSpot,"Resume",Color.white,true,"ClearOnChange",new Vector2(),-113,true,20);
			Draws.Add(ResumeLabel);
			
			// Toggling writes the saved setting and rebuilds the d-pad immediately.
			Draws.Add(DPadToggleButton = FoilDraw.Button(new Rect(540,238,223,98),AssetController.Btn_MainMenu_Base,delegate{SaveContainer.DPad = !SaveContainer.DPad;SetDPad(SaveContainer.DPad);},false,"ClearOnChange",new Vector2(),-112));
			Draws.Add(FoilDraw.Label(new Rect(540,238,223,98),"TOGGLE DPAD",Color.white,false,"ClearOnChange",new Vector2(),-113,true,20));
			
			Draws.Add(WarningToggleButton = FoilDraw.Button(new Rect(540,304,223,98),AssetController.Btn_MainMenu_Base,delegate{SaveContainer.Warnings = !SaveContainer.Warnings;},false,"ClearOnChange",new Vector2(),-112));
			Draws.Add(FoilDraw.Label(new Rect(540,304,223,98),"TOGGLE RANGES",Color.white,false,"ClearOnChange",new Vector2(),-113,true,20));
			
			// Called after the resume and quit items exist so they move to the layout for the
			// current d-pad setting.
			SetDPad(SaveContainer.DPad);
			
			// Sound sliders.
			Draws.Add(FoilDraw.Label(new Rect(272,345,216,128),"Sound FX",Color.white,true,"ClearOnChange",new Vector2(),-112,true,28));
			// Volume sliders run from 0 to 100.
			SoundSlider = FoilDraw.Slider(new Rect(272,435,216,64),null,null,null,"ClearOnChange",0,100,-112,SoundTool.SoundVolume);
			Draws.Add(SoundSlider);
			
			Draws.Add(FoilDraw.Label(new Rect(550,345,216,128),"Music",Color.white,true,"ClearOnChange",new Vector2(),-112,true,28));
			MusicSlider = FoilDraw.Slider(new Rect(550,435,216,64),null,null,null,"ClearOnChange",0,100,-112,SoundTool.MusicVolume);
			Draws.Add(MusicSlider);
		}
	}
	
	/// <summary>
	/// Called once when the victory pan ends. It replaces the pause-tagged items with the result
	/// screen and awards gems as it builds: 3 on a normal level, 5 for the tutorial.
	/// </summary>
	void SetUpVictoryDraws()
	{
		Draws = FoilDraw.ClearDraws(Draws,string.Empty,"ClearOnChange");
		Draws.Add(FoilDraw.Box(new Rect(0,0,FoilDraw.basisResolutionWidth,FoilDraw.basisResolutionHeight),new Color(0,0,0,0.4f),"ClearOnChange",-110));
		if(!TutorialHandler.OnTutorial)
		{
			Draws.Add(FoilDraw.Texture(new Rect(100,177.5f,824,412),AssetController.Img_Stats_BG_Box,false,"ClearOnChange",Vector2.zero,-111));
			Draws.Add(FoilDraw.Label(new Rect(280,480,300,100),"VICTORY BONUS:",Color.white,true,"ClearOnChange",Vector2.zero,-112,false,28));
			Draws.Add(FoilDraw.Label(new Rect(610,480,25,100),"+ 3",Color.yellow,true,"ClearOnChange",Vector2.zero,-112,true,28));
			Draws.Add(FoilDraw.Texture(new Rect(660,500,AssetController.Img_BattleGem.width/2,AssetController.Img_BattleGem.height/2),AssetController.Img_BattleGem,true,"ClearOnChange",Vector2.zero,-112));
			
			// Parallel lists; row i combines names[i] with its level and overall values.
			List<string> names = new List<string>();
			List<string> thisPlayData = new List<string>();
	        List<string> overallData = new List<string>();

	        Draws.Add(FoilDraw.Label(new Rect(200, 160, 300, 100), "STATS", Color.white, true, "ClearOnChange", Vector2.zero, -114, false, 28));
	        Draws.Add(FoilDraw.Label(new Rect(520, 160, 300, 100), "LEVEL", Color.white, true, "ClearOnChange", Vector2.zero, -114, false, 28));
	        Draws.Add(FoilDraw.Label(new Rect(660, 160, 300, 100), "OVERALL", Color.white, true, "ClearOnChange", Vector2.zero, -114, false, 28));

			names.Add("# of Turns");
			thisPlayData.Add(StatContainer.levelSwipes.ToString());
			overallData.Add(StatContainer.Swipes.ToString());

	        names.Add("Troops Collected");
			thisPlayData.Add(StatContainer.levelTroopsCollected.ToString());
			overallData.Add(StatContainer.TroopsCollected.ToString());

	        names.Add("Longest Chain");
			thisPlayData.Add(StatContainer.levelLongestChain.ToString());
			overallData.Add(StatContainer.LongestChain.ToString());

	        names.Add("Missed Troops");
			thisPlayData.Add(StatContainer.levelTroopsMissed.ToString());
			overallData.Add(StatContainer.TroopsMissed.ToString());

	        names.Add("Destroyed Targets");
			thisPlayData.Add(StatContainer.levelBuildingsDestroyed.ToString());
			overallData.Add(StatContainer.BuildingsDestroyed.ToString());

	        names.Add("Used Hero Active Ability");
			thisPlayData.Add(StatContainer.levelAbilitiesUsed.ToString());
			overallData.Add(StatContainer.AbilitiesUsed.ToString());

	        names.Add("Used Save Mes");
			thisPlayData.Add(StatContainer.levelSaveMesUsed.ToString() );
			overallData.Add(StatContainer.SaveMesUsed.ToString());

	        names.Add("Troops Died");
			thisPlayData.Add(StatContainer.levelTroopsFallen.ToString());
			overallData.Add(StatContainer.TroopsFallen.ToString());

	        for (int i = 0; i < names.Count; i++)
	        {
	            // Each row is offset 32 px down by its index; with 8 rows, the last row sits 224
	            // px below the first.
	            Draws.Add(FoilDraw.Label(new Rect(100, 204, 300, 100), names[i], Color.white, true, "ClearOnChange", new Vector2(0, 32 * i), -114, false, 28, AssetController.soupofjustice, false, TextAnchor.MiddleLeft));
	            Draws.Add(FoilDraw.Label(new Rect(620, 204, 100, 100), thisPlayData[i], Color.yellow, true, "ClearOnChange", new Vector2(0, 32 * i), -114, false, 28, AssetController.soupofjustice,false,TextAnchor.MiddleCenter));
	            Draws.Add(FoilDraw.Label(new Rect(760, 204, 100, 100), overallData[i], Color.yellow, true, "ClearOnChange", new Vector2(0, 32 * i), -114, false, 28, AssetController.soupofjustice,false,TextAnchor.MiddleCenter));

	            Draws.Add(FoilDraw.Texture(new Rect(190, 234, 680, 35), AssetController.Img_Stats_BlueBox, false, "ClearOnChange", new Vector2(0, 32 * i), -112));
	        }
			
			// Gems are granted when the screen is built, not when a button is pressed.
			SaveContainer.BattleGems += 3;
			
			Draws.Add(FoilDraw.Label(new Rect(174.5f,104.25f,AssetController.Img_Pause_Box.width,30),"YOU ARE VICTORIOUS",Color.white,true,"ClearOnChange",new Vector2(),-112,true,28));
			// PlayLevel was already raised in BeAWinner. Past the demo limit the player goes to
			// the main menu with its full-version popup flag set; otherwise MainGame reloads at
			// the new level.
			Draws.Add(FoilDraw.Button(attackSpot,AssetController.Btn_Resume_Circle,delegate{	
				if(GameVersionController.IsLevelPastDemoLevelLimit())
				{
					GameVersionController.EnforceDemoLevelLimitIfApplicable();
                    MainMenuController.showFullVersionPopupOnLoad = true;
					Application.LoadLevel("MainMenu");
				}
				else
				{
					Application.LoadLevel("MainGame");
				}				
				},true,"ClearOnChange",new Vector2(),-113));
			Draws.Add(FoilDraw.Button(abilitySpot,AssetController.Btn_Quit_Circle,delegate{QuitGame();},true,"ClearOnChange",new Vector2(),-113));
		}
		else
		{
			Draws.Add(FoilDraw.Texture(new Vector2(174.5f,237.5f),AssetController.Img_Pause_Box,false,"ClearOnChange",Vector2.zero,-111));
			Draws.Add(FoilDraw.Texture(new Vector2(320,260),AssetController.Btn_Attack,true,"ClearOnChange",Vector2.zero,-112));
			
			SaveContainer.BattleGems += 5;
			
			Draws.Add(FoilDraw.Label(new Rect(174.5f,124.25f,AssetController.Img_Pause_Box.width,30),"TUTORIAL COMPLETE",Color.white,true,"",new Vector2(),-112,true,28));
			// Clearing OnTutorial makes the next MainGame load generate a normal level.
			Draws.Add(FoilDraw.Button(attackSpot,AssetController.Btn_Resume_Circle,delegate{TutorialHandler.OnTutorial = false;Application.LoadLevel("MainGame");},true,"ClearOnChange",new Vector2(),-112));
			Draws.Add(FoilDraw.Button(abilitySpot,AssetController.Btn_Quit_Circle,delegate{TutorialHandler.OnTutorial = false;QuitGame();},true,"ClearOnChange",new Vector2(),-112));
			
			Draws.Add(FoilDraw.Label(new Rect(420,360,260,200),"When completing a level, you gain gems!\nUse them for SaveMes or\nin the workshop!",Color.white,true,"",new Vector2(),-112,true,20));
			
			Draws.Add(FoilDraw.Label(new Rect(450,270,300,100),"TUTORIAL CLEAR:",Color.white,true,"ClearOnChange",Vector2.zero,-112,true,20));
			Draws.Add(FoilDraw.Label(new Rect(725,270,25,100),"+ 5",Color.yellow,true,"ClearOnChange",Vector2.zero,-112,true,20));
			Draws.Add(FoilDraw.Texture(new Rect(760,270,AssetController.Img_BattleGem.width/2,AssetController.Img_BattleGem.height/2),AssetController.Img_BattleGem,true,"ClearOnChange",Vector2.zero,-112));
		}
		// Both victory variants share these two labels on the attack and ability spots.
		Draws.Add(FoilDraw.Label(attackSpot,"Next Level",Color.white,true,"ClearOnChange",new Vector2(),-114,true,20));
		Draws.Add(FoilDraw.Label(abilitySpot,"Main Menu",Color.white,true,"ClearOnChange",new Vector2(),-114,true,20));
	}
	
	void QuitGame()
	{
		GameState = MainGameState.NotInGame;
		Application.LoadLevel("MainMenu");
	}
	
	void FallALevel()
	{
		// Only reached when PlayLevel is above 1, so the result is at least 1.
		SaveContainer.PlayLevel--;
		Application.LoadLevel("MainGame");
	}
	
	/// <summary>
	/// Counts waitTimer down by frame time at the end of each frame, then runs the callback once.
	/// It counts in every GameState, including Paused.
	/// </summary>
	IEnumerator WaitThenAction(AfterWaitAction thenDo,float waitForTime)
	{
		waitTimer = waitForTime;
		while(waitTimer > 0)
		{
			waitTimer -= Time.deltaTime;
			yield return new WaitForEndOfFrame();
		}
		thenDo();
	}
	
	/// <summary>
	/// Spawns one troop for every eggDelay seconds of InMotion time, then restarts itself. For
	/// example, a delay of 4 gives one troop per 4 seconds of play, with pauses not counted.
	/// </summary>
	IEnumerator EggTimer()
	{
		float delay = eggDelay;
		while(delay > 0)
		{
			if(GameState == MainGameState.InMotion)
				delay -= Time.deltaTime;
			yield return new WaitForEndOfFrame();
		}
		SpawnEgg();
		StartCoroutine(EggTimer());
	}
	
	/// <summary>
	/// Rejection sampling: picks a random pool index, rejects a super unit once one has spawned,
	/// then accepts with chance 1/RarityChallenge. The integer Range excludes its upper bound, so
	/// RarityChallenge 4 accepts a roll of 0 out of 0..3, which is 25%. It loops until a troop is
	/// accepted.
	/// </summary>
	public void SpawnEgg(int nearDistance = 0)
	{//set spawn to a random troop in spawnableEggs
		while(true)
		{
			int egg = UnityEngine.Random.Range (0,spawnableEggs.Count);
			if((spawnableEggs[egg].SuperUnit && !SuperUnitSpawned) || !spawnableEggs[egg].SuperUnit)
			{
				if((UnityEngine.Random.Range (0,spawnableEggs[egg].RarityChallenge)) == 0)
				{
					if(spawnableEggs[egg].SuperUnit)
					{
						SuperUnitSpawned = true;
					}
					Vector3 spot = Vector3.zero;
					// A non-zero nearDistance places the troop near the hero; otherwise it goes
					// within 100 of the origin.
					if(nearDistance != 0)
					{
						spot = pathFinding.GetTroopSpot(player.transform.position,nearDistance);
					}
					else
					{
						spot = pathFinding.GetTroopSpot(Vector3.zero,100);
					}
					TroopScript troopObj = ((GameObject)Instantiate (spawnableEggs[egg].GamePF,spot,Quaternion.Euler(0,180,0))).GetComponent<TroopScript>();
					int troopLevel = (int)SaveContainer.GetFloatValue(spawnableEggs[egg].TroopName,"level");
					// Stats scale with the troop's saved level; for example, Health 10 plus
					// HealthPerLevel 2 at level 3 gives 16.
					troopObj.MaxHealth = spawnableEggs[egg].Health+spawnableEggs[egg].HealthPerLevel*troopLevel;
					troopObj.Health = troopObj.MaxHealth;
					troopObj.DamagePerSecond = spawnableEggs[egg].Damage+spawnableEggs[egg].DamagePerLevel*troopLevel;
					troopObj.AttackSpeed = spawnableEggs[egg].Speed+spawnableEggs[egg].SpeedPerLevel*troopLevel;
					troopObj.AttacksPerSecond = spawnableEggs[egg].AttacksPerSecond;
					troopObj.level = troopLevel;
					if(TutorialHandler.OnTutorial)
					{
						// Records the spawn for the tutorial arrow, and during the collect steps
						// the troop never despawns.
						TutorialHandler.EggSpawn = troopObj.transform.position;
						if(TutorialHandler.TutState == TutorialState.COLLECTING1 || TutorialHandler.TutState == TutorialState.COLLECTING2)
							troopObj.NeverDespawn = true;
					}
					return;
				}
			}
		}
	}
	
	/// <summary>
	/// Spends queued wights at two per frame while InMotion. For example, 5 queued spawns 2, 2 and
	/// then 1. Each wight appears within 6 units of the hero and joins it.
	/// </summary>
	void HandleActiveWightSpawn()
	{
		if(GameState == MainGameState.InMotion)
		{
			int spawnPerTurn = 2;
			if(amountOfActWightsLeft <= 0)
				return;
			for(int i = 0;i < spawnPerTurn;i++)
			{
				if(amountOfActWightsLeft <= 0)
					return;
				var spawnedWight = (GameObject)Instantiate(TroopDataHub.WightInfo,pathFinding.GetTroopSpot(player.transform.position,6),Quaternion.Euler(0,180,0));
				HeroScript.CurrentHero.ForceJoin(spawnedWight.GetComponent<TroopScript>());
				amountOfActWightsLeft--;
			}
		}
	}
	
	public void SpawnActiveWight(int amount)
	{
		// Replaces any remaining queue rather than adding to it.
		amountOfActWightsLeft = amount;
	}
	
	public void SpawnPassiveWight(bool wightable,Vector3 position)
	{
		// Integer roll from 0 to 99 against a percentage threshold that grows with hero level; for
		// example, base 10, scaling 2 and level 5 give 20, so rolls 0 through 20 (21 of 100) spawn
		// an attacking wight.
		if(wightable && HeroScript.CurrentHero.DoWights && UnityEngine.Random.Range(0,100) <= PlayHeroData.PassiveBaseValue + player.Level*PlayHeroData.PassiveScalingValue)
		{
			var spawnedWight = ((GameObject)Instantiate(TroopDataHub.WightInfo,position,Quaternion.Euler(0,180,0)));
			spawnedWight.GetComponent<TroopScript>().ForceAttack();
		}
	}
	
	public static void SpawnBonus()
	{
		// Places a bonus gem within 100 of the origin through the static Controller.
		UnityEngine.Object.Instantiate(TroopDataHub.BonusGemInfo,Controller.pathFinding.GetTroopSpot(Vector3.zero,100),Quaternion.Euler(0,180,0));
	}
	
	void GetInToTheGroove()
	{//at the start of each level and after a save me
		// Shows the new-troop card and waits for the next input to clear it and start play. The
		// troop is marked watched at once, and introTroop is cleared so a later save-me skips the
		// card.
		if(introTroop)
		{
			GameState = MainGameState.TroopIntro;
			Draws.Add(FoilDraw.Texture(new Rect(340,260,540,360),AssetController.Troop_Intro_Box,false,"ClearOnChange",new Vector2(),-111));
			// Centers the portrait at 0.75 scale; for example, a 512×512 portrait lands at (40,
			// 270) with a size of 384×384.
			Rect troopRect = new Rect(40+(512-introTroop.Portrait.width)*0.56f,270+(512-introTroop.Portrait.height)*0.56f*0.75f,introTroop.Portrait.width*0.75f,introTroop.Portrait.height*0.75f);
			Draws.Add(FoilDraw.Texture(troopRect,introTroop.Portrait,true,"ClearOnChange",new Vector2(),-115));
			Draws.Add(FoilDraw.Label(new Rect(480,264,253,108),introTroop.TroopName,Color.white,true,"ClearOnChange",new Vector2(),-112,false,38));
			Draws.Add(FoilDraw.Label(new Rect(390,394,453,108),introTroop.Description,Color.white,true,"ClearOnChange",new Vector2(),-112,false,28,AssetController.soupofjustice,true));
			Draws.Add(FoilDraw.Texture(new Vector2(460,124),AssetController.Troop_Intro_Unlocked,true,"ClearOnChange",new Vector2(),-112));
			InputHandler.NextInputAction = delegate{Draws = FoilDraw.ClearDraws(Draws,string.Empty,"ClearOnChange");GameState = MainGameState.InMotion;player.startMoving = true;};
			SaveContainer.SetBoolValue(introTroop.TroopName,"introwatch",true);
			introTroop = null;
		}
		else
		{
			GameState = MainGameState.InMotion;
			player.startMoving = true;
		}
	}
	
	void BeAWinner()
	{
		// Reached through the CastlesAlive setter. Both pan speeds are distance divided by 2.5,
		// matching the 2.5 seconds in panningCount.
		GameState = MainGameState.VictoryPan;
		SoundTool.PlayMusic(AssetController.Filo_Win_Song,false);
		victorymoveSpeed = Vector3.Distance(MainCamera.transform.position,lastCastle+Vector3.up*10+normalCameraOffset)/2.5f;
		panSpeed = Vector3.Distance(player.transform.position,lastCastle)/2.5f;
		currentLookAt = player.transform.position;
		StatContainer.Save();
		if(!TutorialHandler.OnTutorial)
			SaveContainer.PlayLevel++;
		player.startMoving = false;
		player.anim.SetBool("walking",false);
		player.anim.SetTrigger("forceIdle");
		panning = true;
		panningCount = 2.5f;
		// Clears the button lock so the victory screen can take input.
		InputHandler.ButtonLock = false;
	}

	/// <summary>
	/// Falling and dying follow the same defeat path.
	/// </summary>
	public void StartFalling()
	{
		GameState = MainGameState.DefeatPan;
		SaveMeStart();
	}
	
	public void StartDying()
	{
		GameState = MainGameState.DefeatPan;
		SaveMeStart();
	}
	
	/// <summary>
	/// Flattens a vector onto the ground plane; for example, (3, 5, 2) becomes (3, 0, 2). Vector3
	/// is a struct, so the caller's value is unchanged.
	/// </summary>
	public static Vector3 NoY(Vector3 toChange)
	{
		toChange.y = 0;
		return toChange;
	}
	
	/// <summary>
	/// Maps the direction to its d-pad button and returns false when that button does not exist.
	/// </summary>
	public bool IsDPadButtonHeld(DPadButtonType dpadButtonType)
	{
		GraphicItem buttonAsked = null;
		
		if(dpadButtonType == DPadButtonType.Up)
		{
			buttonAsked = dPadUpButton;
		}
		else if(dpadButtonType == DPadButtonType.Down)
		{
			buttonAsked = dPadDownButton;
		}
		else if(dpadButtonType == DPadButtonType.Left)
		{
			buttonAsked = dPadLeftButton;
		}
		else if(dpadButtonType == DPadButtonType.Right)
		{
			buttonAsked = dPadRightButton;
		}
		
		if(buttonAsked == null)
		{
			return false;
		}
		
		return buttonAsked.PressDown;
	}
	
	/// <summary>
	/// Converts a center and size to a top-left rect; for example, center (100, 100) with size
	/// 40×20 gives (80, 90, 40, 20).
	/// </summary>
	private Rect RectFromCenter(float centerX, float centerY, float lengthX, float lengthY)
	{
		float upperLeftX = centerX - lengthX / 2;
		float upperLeftY = centerY - lengthY / 2;
		
		return new Rect(upperLeftX, upperLeftY, lengthX, lengthY);
	}
	
	/// <summary>
	/// Lays out four d-pad buttons on a grid of thirds in a 200×200 area at (0, 440). Each button
	/// is 1.5 cells, about 100×100. Centers are: up (166.7, 540), down (166.7, 673.3), left (100,
	/// 606.7) and right (233.3, 606.7).
	/// </summary>
	private void CreateDPadButtons()
	{
		
		float xStart = 0;
		float yStart = 440f;
		
		float overAllX = 200;
		float overAllY = 200;
		
		float widthFactor = 1.5f;
		float lengthFactor = 1.5f;
		
		float centerX = xStart + overAllX / 2;
		float centerY = yStart + overAllY / 2;
		
		float xSpacing = overAllX / 3;
		float ySpacing = overAllY / 3;
		
		
		float indivCenterX = 0;
		float indivCenterY = 0;
		
		
		indivCenterX = centerX + xSpacing;
		indivCenterY = centerY + 0;
		
		dPadUpButton = FoilDraw.Button(RectFromCenter(indivCenterX, indivCenterY, xSpacing * widthFactor, ySpacing * lengthFactor), AssetController.Btn_DDpad_Up, delegate{}, false, "DPad", new Vector2(), 0, false);
		
		// Neighbouring rects overlap because of the 1.5 factors; each button uses opacity-based
		// detection.
		dPadUpButton.buttonDetectionType = ButtonDetectionType.Opacity;
		Draws.Add(dPadUpButton);
		
		
		
		indivCenterX = centerX + xSpacing;
		indivCenterY = centerY + 2 * ySpacing;
		
		dPadDownButton = FoilDraw.Button(RectFromCenter(indivCenterX, indivCenterY, xSpacing * widthFactor, ySpacing * lengthFactor), AssetController.Btn_DDpad_Down, delegate{ }, false, "DPad", new Vector2(), 0, false);
		
		dPadDownButton.buttonDetectionType = ButtonDetectionType.Opacity;
		Draws.Add(dPadDownButton); 
		
		
		
		indivCenterX = centerX + 0;
		indivCenterY = centerY + ySpacing;
		
		dPadLeftButton = FoilDraw.Button(RectFromCenter(indivCenterX, indivCenterY, xSpacing * widthFactor, ySpacing * lengthFactor), AssetController.Btn_DDpad_Left, delegate{ }, false, "DPad", new Vector2(), 0, false);
		
		dPadLeftButton.buttonDetectionType = ButtonDetectionType.Opacity;
		Draws.Add(dPadLeftButton);
		
		
		
		
		indivCenterX = centerX + 2 * xSpacing;
		indivCenterY = centerY + ySpacing;
		
		dPadRightButton = FoilDraw.Button(RectFromCenter(indivCenterX, indivCenterY, xSpacing * widthFactor, ySpacing * lengthFactor), AssetController.Btn_DDpad_Right, delegate{ }, false, "DPad", new Vector2(), 0, false);
		
		dPadRightButton.buttonDetectionType = ButtonDetectionType.Opacity;
		Draws.Add(dPadRightButton);
		
	}
	
	/// <summary>
	/// Removes any "DPad" items first, so toggling on twice does not duplicate buttons. It then
	/// sets the ability spot for the chosen layout: (842, 460) with the d-pad, (180, 580) without.
	/// The attack spot stays the same in both layouts.
	/// </summary>
	private void SetDPad(bool trueForOn)
	{
		float x = 700;
		float y = 580;

		Draws = FoilDraw.ClearDraws(Draws, string.Empty, "DPad");
		if(trueForOn)
		{
			CreateDPadButtons();
			
			abilitySpot = new Rect(842,460,PlayHeroData.MainGameActiveEnabled.width*1.2f,PlayHeroData.MainGameActiveEnabled.height*1.2f);
			attackSpot = new Rect(x,y,AssetController.Btn_Attack.width*1.2f,AssetController.Btn_Attack.height*1.2f);
			
			// Items that already exist take the new spots through FoilDraw.AspectRatioRect; items
			// built later read abilitySpot and attackSpot directly.
			if(AbilityIcon)
			{				
				AbilityIcon.Location = FoilDraw.AspectRatioRect(abilitySpot, true);
			}
			if(AttackIcon)
			{
				AttackIcon.Location = FoilDraw.AspectRatioRect(attackSpot, true);
			}
			if(ResumeButton)
			{
				ResumeButton.Location = FoilDraw.AspectRatioRect(attackSpot, true);
			}			
			if(QuitButton)
			{
				QuitButton.Location = FoilDraw.AspectRatioRect(abilitySpot, true);
			}
			if(ResumeLabel)
			{
				ResumeLabel.Location = FoilDraw.AspectRatioRect(attackSpot, true);
			}			
			if(QuitLabel)
			{
				QuitLabel.Location = FoilDraw.AspectRatioRect(abilitySpot, true);
			}
		}
		else
		{
			abilitySpot = new Rect(180,580,PlayHeroData.MainGameActiveEnabled.width*1.2f,PlayHeroData.MainGameActiveEnabled.height*1.2f);
			attackSpot = new Rect(x,y,AssetController.Btn_Attack.width*1.2f,AssetController.Btn_Attack.height*1.2f);
			
			if(AbilityIcon)
			{				
				AbilityIcon.Location = FoilDraw.AspectRatioRect(abilitySpot, true);
			}
			if(AttackIcon)
			{
				AttackIcon.Location = FoilDraw.AspectRatioRect(attackSpot, true);
			}
			if(ResumeButton)
			{
				ResumeButton.Location = FoilDraw.AspectRatioRect(attackSpot, true);
			}			
			if(QuitButton)
			{
				QuitButton.Location = FoilDraw.AspectRatioRect(abilitySpot, true);
			}
			if(ResumeLabel)
			{
				ResumeLabel.Location = FoilDraw.AspectRatioRect(attackSpot, true);
			}			
			if(QuitLabel)
			{
				QuitLabel.Location = FoilDraw.AspectRatioRect(abilitySpot, true);
			}
		}
		
	}
	
	/// <summary>
	/// True in LevelIntro, SaveMeIntro, InMotion, DefeatPan and VictoryPan; false in any other
	/// state, such as Paused, TroopIntro or VictoryScreen.
	/// </summary>
	public static bool isGameAnimEnabled()
	{
		if(GameState == MainGameState.LevelIntro || GameState == MainGameState.SaveMeIntro || GameState == MainGameState.InMotion || GameState == MainGameState.DefeatPan || GameState == MainGameState.VictoryPan)
			return true;
		else
			return false;
	}
	
	private void OnApplicationPause(bool pause)
	{
		// VerifyAndPause acts only from InMotion, so the call made on resume leaves an open menu
		// as it is.
		VerifyAndPause();
	}

	//Start-Particle / Effect Handling
	public ParticleBuddy HandleParticleSpawn(ParticleType toSpawn,Vector3 pos)
	{
		GameObject spawning = null;
		if(spawning == null)
		{//if couldn't find an inactive, make a new one
			switch(toSpawn)
			{
			case ParticleType.MinionSpawn:
				spawning = Instantiate(Controller.MinionSpawn,pos,Quaternion.identity) as GameObject;
				MinionSpawns.Add(spawning);
				break;
			case ParticleType.MinionDeath:
				spawning = Instantiate(Controller.MinionDeath,pos,Quaternion.identity) as GameObject;
				MinionDeaths.Add(spawning);
				break;
			}
		}
		return spawning.GetComponent<ParticleBuddy>();
	}
	
	/// <summary>
	/// Runs the tutorial as a chain of steps. INITIAL lasts 4 s, MOVING needs 3 swipes, COLLECTING1
	/// needs a pickup, COLLECTING2 needs two troops. ATTACK freezes play until troops fight,
	/// ABILITY waits for the ability to be used, and COMPLETETHIS is the end. Everything is hidden
	/// each frame, and then the current step shows its own items.
	/// </summary>
	private void HandleTutorials()
	{
		// Pointer, text and arrow are created lazily on the first tutorial frame.
		if(TutorialPointer == null)
		{
			TutorialPointer = FoilDraw.Texture(new Vector2(0,0),AssetController.Finger,true,string.Empty,new Vector2(),-105);
		}
		if(TutorialText == null)
		{
			TutorialText = FoilDraw.Label(new Rect(220,110,650,200),string.Empty,Color.white,false,string.Empty,new Vector2(),-106,true,28,null,true);
		}
		if(TutorialArrowObj == null)
		{
			TutorialArrowObj = Instantiate(TutorialArrow) as GameObject;
		}
		TutorialPointer.gameObject.SetActive(false);
		TutorialText.gameObject.SetActive(false);
		TutorialArrowObj.gameObject.SetActive(false);
		if(TutorialHandler.TutState == TutorialState.INITIAL)
		{//tell about "win conditions"
			TutorialText.gameObject.SetActive(true);
			TutorialText.Text = FoilDraw.WordWrap("TO WIN A LEVEL,\nDESTROY ALL CASTLES ON IT.",TutorialText.FontSize,TutorialText.Location.width);
			if(timeSinceStart > 4.0f)
			{
				TutorialHandler.TutState = TutorialState.MOVING;
				TutorialHandler.SwipeListens = 0;
			}
		}
		else if(TutorialHandler.TutState == TutorialState.MOVING)
		{//tell about swiping
			TutorialPointer.gameObject.SetActive(true);
			TutorialText.gameObject.SetActive(true);
			TutorialText.Text = FoilDraw.WordWrap(Application.isWebPlayer ? "USE ARROW KEYS TO TURN.\nYOU CAN'T TURN BACKWARDS." : "SWIPE TO TURN.\nYOU CAN'T SWIPE BACKWARDS.",TutorialText.FontSize,TutorialText.Location.width);
			// The finger slides across the current heading, ping-ponging 0 to 120 px at 200 px per
			// second.
			if(player.targetDirection == Vector3.left || player.targetDirection == Vector3.right)
				TutorialPointer.Location = FoilDraw.PartialAspectOffset(new Rect(760,140,128,128),new Vector2(0,Mathf.PingPong(timeSinceStart*200,120)));
			else
				TutorialPointer.Location = FoilDraw.PartialAspectOffset(new Rect(760,140,128,128),new Vector2(Mathf.PingPong(timeSinceStart*200,120),0));
			if(TutorialHandler.SwipeListens >= 3.0f)
			{
				TutorialHandler.TutState = TutorialState.COLLECTING1;
				// The first tutorial troop spawns within 4 units of the hero.
				SpawnEgg(4);
				tutorialFirstTroopPickupMessageDelayStartTime = timeSinceStart;
				tutorialFirstTroopPickupMessageDelayEndTime = tutorialFirstTroopPickupMessageDelayStartTime + tutorialFirstTroopPickupMessageMinDelay;
			}
		}
		else if(TutorialHandler.TutState == TutorialState.COLLECTING1)
		{//tell about collecting troops
			TutorialText.gameObject.SetActive(true);
			TutorialArrowObj.SetActive(true);
			TutorialText.Text = FoilDraw.WordWrap("COLLECT TROOPS BY WALKING OVER THEM.",TutorialText.FontSize,TutorialText.Location.width);
			TutorialArrowObj.transform.position = TutorialHandler.EggSpawn;
			// Advances only after the 3-second minimum and at least one collected troop.
			if(timeSinceStart >= tutorialFirstTroopPickupMessageDelayEndTime && player.Eggs.Count > 0)
			{
				TutorialHandler.TutState = TutorialState.COLLECTING2;
				SpawnEgg();
				tutorialBlueCompassMessageDelayStartTime = timeSinceStart;
				tutorialBlueCompassMessageDelayEndTime = tutorialBlueCompassMessageDelayStartTime + tutorialBlueCompassMessageMinDelay;
			}
		}
		else if(TutorialHandler.TutState == TutorialState.COLLECTING2)
		{//tell about blue compass
			TutorialText.gameObject.SetActive(true);
			TutorialArrowObj.SetActive(true);
			TutorialText.Text = FoilDraw.WordWrap("USE THE BLUE COMPASS UNDER YOUR HERO TO FIND TROOPS EASIER.",TutorialText.FontSize,TutorialText.Location.width);
			TutorialArrowObj.transform.position = TutorialHandler.EggSpawn;
			if(timeSinceStart >= tutorialBlueCompassMessageDelayEndTime && TutorialHandler.TroopListen >= 2)
			{
				TutorialHandler.TutState = TutorialState.ATTACK;
				// TutorialPause stops timeSinceStart and EggTimer until the attack button or
				// fighting troops resume play.
				GameState = MainGameState.TutorialPause;
				StartCoroutine(EggTimer());
			}
		}
		else if(TutorialHandler.TutState == TutorialState.ATTACK)
		{//tell about attack
			TutorialText.gameObject.SetActive(true);
			TutorialPointer.gameObject.SetActive(true);
			TutorialText.Text = FoilDraw.WordWrap(Application.isWebPlayer ? "PRESS SPACEBAR TO ATTACK" : "PRESS THIS BUTTON TO ATTACK",TutorialText.FontSize,TutorialText.Location.width);
			// Vertical offset is a sawtooth of (timeSinceStart × 60) mod 20, plus 50 px.
			TutorialPointer.Location = FoilDraw.PartialAspectOffset(new Rect(attackSpot.x,attackSpot.y,128,128),new Vector2(30,Mathf.Max((timeSinceStart*60)%20,0)+50));
			if(fightingEggs.Count > 0)
			{
				TutorialHandler.TutState = TutorialState.ABILITY;
				GameState = MainGameState.InMotion;
			}
		}
		else if(TutorialHandler.TutState == TutorialState.ABILITY)
		{//tell about active ability
			TutorialText.gameObject.SetActive(true);
			TutorialPointer.gameObject.SetActive(true);
			TutorialText.Text = FoilDraw.WordWrap(Application.isWebPlayer ? "PRESS Z TO USE YOUR ABILITY." : "PRESS THIS BUTTON TO USE YOUR ABILITY.",TutorialText.FontSize,TutorialText.Location.width);
			TutorialPointer.Location = FoilDraw.PartialAspectOffset(new Rect(abilitySpot.x,abilitySpot.y,128,128),new Vector2(30,Mathf.Max((timeSinceStart*60)%20,0)+50));
			// Two phases: first wait until the ability is fully charged, then treat any drop below
			// max as the ability having been used.
			if(!TutorialHandler.ListenForAbility)
			{
				if(player.AbilityCD == player.AbilityMax)
					TutorialHandler.ListenForAbility = true;
			}
			else
			{
				if(player.AbilityCD < player.AbilityMax)
				{
					// Records when the tutorial finished for the final text.
					TutorialHandler.TimeMark = timeSinceStart;
					TutorialHandler.TutState = TutorialState.COMPLETETHIS;
				}
			}
		}
		else if(TutorialHandler.TutState == TutorialState.COMPLETETHIS)
		{//finish it out, done for tutorial
			TutorialText.gameObject.SetActive(true);
			TutorialText.Text = FoilDraw.WordWrap(TutorialHandler.TutorialTextForNow(timeSinceStart),TutorialText.FontSize,TutorialText.Location.width);
		}
	}
	
	void PreloadParticles()
	{
		// Creates 10 inactive spawn effects and 10 inactive death effects at the origin.
		for(int i = 0;i < 10;i++)
		{
			var minionSpawn = Instantiate(Controller.MinionSpawn,Vector3.zero,Quaternion.identity) as GameObject;
			MinionSpawns.Add(minionSpawn);
			minionSpawn.SetActive(false);
			var minionDeath = Instantiate(Controller.MinionDeath,Vector3.zero,Quaternion.identity) as GameObject;
			MinionDeaths.Add(minionDeath);
			minionDeath.SetActive(false);
		}
	}
		
	/// <summary>
	/// Static entry that shows the no-backwards warning in the tutorial. The label is created once,
	/// and each call extends its visibility to 1.2 s past the current timeSinceStart;
	/// ManageDynamicDraws hides it afterwards.
	/// </summary>
	public static void TutorialNoBackWarning()
	{
		if(TutorialHandler.OnTutorial)
		{
			if(Controller.TutorialNoBack == null)
			{
				Controller.TutorialNoBack = FoilDraw.Label(new Rect(200,180,524,100),Application.isWebPlayer ? "YOU CANNOT MOVE BACKWARDS" : "YOU CANNOT SWIPE BACKWARDS",Color.red,false,string.Empty,new Vector2(),-108,true,38,null,true);
			}
			Controller.gameObject.SetActive(true);
			Controller.tutorialNoBackTime = timeSinceStart+1.2f;
		}
	}
	//END-Particle / Effect Handling
}
