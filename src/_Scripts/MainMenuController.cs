/*
 * Runs the main menu scene. Each screen is a list of FoilDraw items grouped by tag, and the whole
 * list is torn down and rebuilt whenever currentMainMenuState is assigned. A few retained items
 * (sliders, gem counters, clock, play button) stay live and are updated from Update. A 3D model of
 * the selected hero is spawned at ResMaster.HeroLocation and can be spun by dragging. The workshop
 * screens spend BattleGems from SaveContainer to raise hero and troop levels up to 3. The gem shop
 * sends purchases through Unibiller, and its callbacks fill purchaseDone and purchaseMessage,
 * which the confirm overlay reads each frame; shopGems carries the chosen pack size from
 * DoSalesStuff to the purchase callback.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

/// <summary>
/// Awake starts the music and builds uiStyle, and Start sets up billing and the first screen. After
/// that, Update drives the dynamic draws and the model spin every frame.
/// </summary>
public class MainMenuController : MonoBehaviour 
{
	/// <summary>
	/// Base text for drawWarning; onBillerReady resets drawWarning back to this before appending
	/// the biller state.
	/// </summary>
	const string INITIALDRAWWARNING = "8/6/2014 Demo Build\n";
	/// <summary>
	/// Virtual screen size that every Rect here is laid out in; ShowToolTip and the overlays centre
	/// against half of these values, 512 by 384.
	/// </summary>
	const float SCREENWIDTH = 1024f;
	const float SCREENHEIGHT = 768f;
	/// <summary>
	/// Tooltip box width, and its height before ShowToolTip adds the icon's height.
	/// </summary>
	const float HERODESCRIPTIONBOXWIDTH = 390f;
	const float HERODESCRIPTIONBOXHEIGHT = 260f;
	/// <summary>
	/// Static, so it survives scene loads; Update checks it every frame, shows the popup once, then
	/// clears it.
	/// </summary>
	public static bool showFullVersionPopupOnLoad = false;
	
	/// <summary>
	/// State that was current before the last assignment, used by the gem shop's Back button.
	/// Opening the shop from the main screen sets this to MainScreen, so Back returns there;
	/// opening it from a workshop page returns to that page.
	/// </summary>
	private MainMenuState returnToState;
	/// <summary>
	/// Kept so HandleDynamicDraws can change these items in place without a redraw. They still
	/// point at items from earlier screens after the state changes, so every use goes through
	/// Unity's implicit object test.
	/// </summary>
	GraphicItem SoundSlider, MusicSlider, CommanderPoints, ClockText, PlayButton, PlayButtonLabel, PlayButtonGems, InAppGemShopButton;
	MainMenuState _currentMainMenuState = MainMenuState.NotInMenu;
	string _SelectedHero = string.Empty;
	/// <summary>
	/// Assigning this, even to its own value, records the previous state and rebuilds the whole
	/// screen. The workshop buy buttons rely on a self-assignment to refresh their page.
	/// </summary>
	public MainMenuState currentMainMenuState 
	{
		get { return _currentMainMenuState; }
		set
		{
			returnToState = _currentMainMenuState;
			_currentMainMenuState = value;
			RedrawMenu();
		}
	}
	/// <summary>
	/// Every live draw item. The code always assigns the list returned by FoilDraw.ClearDraws back
	/// to this field.
	/// </summary>
	List<GraphicItem> Draws = new List<GraphicItem>();
	List<HeroPortrait> HeroPortraitDraws = new List<HeroPortrait>();
	/// <summary>
	/// Spawned hero model. RedrawMenu and SetActiveHero destroy it before a new one is made, while
	/// the full-version popup only hides it.
	/// </summary>
	GameObject currentHeroModel;
	/// <summary>
	/// Hero last matched by SetActiveHero; LoadMainGame, BuyHero, ShowToolTip and the play-button
	/// logic all read it.
	/// </summary>
	HeroData currentHeroData;
	
	bool showInAppGemShopButton = true;
	
	public GUISkin SliderStyle;
	/// <summary>
	/// Left-most hero and troop shown in the workshop carousels; kept across visits and re-clamped
	/// on every redraw.
	/// </summary>
	int heroesIndex;
	int troopsIndex;
	/// <summary>
	/// mainscreenHeroIndex counts columns of two portraits, not single heroes.
	/// </summary>
	bool mainscreenHeroIndexNeeded;
	int mainscreenHeroIndex;
	GraphicItem shopGemHeader;
	/// <summary>
	/// Gem amount of the pack being bought, set by DoSalesStuff and read by the purchase callback;
	/// 0 selects the save-cost reset instead of adding gems.
	/// </summary>
	int shopGems;
	GraphicItem shopText;
	/// <summary>
	/// Set by every purchase outcome; the confirm overlay's Continue button does nothing until this
	/// is true or the biller has not become ready.
	/// </summary>
	bool purchaseDone;
	/// <summary>
	/// Becomes true once onBillerReady runs. It gates store prices in DrawShopItem, the shop status
	/// text and the dismissal of the confirm overlay.
	/// </summary>
	bool billerInitialized;
	/// <summary>
	/// Name of the unit opened in the workshop; RedrawMenu passes it to the hero or troop page.
	/// </summary>
	string ShopUnit = string.Empty;
	string purchaseMessage = string.Empty;
	/// <summary>
	/// False while the purchase overlay is up, so the shop's Back button and item buttons ignore
	/// clicks.
	/// </summary>
	bool enableButtons = true;
	/// <summary>
	/// Accumulated diagnostic text: biller state, biller errors and price fallbacks are appended to
	/// it.
	/// </summary>
	string drawWarning = INITIALDRAWWARNING;
	
	void Start()
	{
		// Billing is skipped on the web player. DoSalesStuff and DrawShopItem make the same check,
		// so web builds show default prices and a purchasing-disabled message.
		if (!Application.isWebPlayer)
		{
			InitializeUnibill();
			foreach (UnibillError err in Unibiller.Errors)
				drawWarning += err.ToString()+"\n";
		}
		// Awake set 60 earlier, but Start runs after Awake, so the menu ends up capped at 30.
		Application.targetFrameRate = 30;
		// Assigning the state draws the main screen through RedrawMenu. At that moment
		// SelectedHero is still empty, so the hero panel stays blank until the next line.
		currentMainMenuState = MainMenuState.MainScreen;
		// Needs at least one entry in HeroDataInfo. The setter calls SetActiveHero, which spawns
		// the first hero's model and fills the info panel.
		SelectedHero = HeroDataHub.HeroDataInfo[0].HeroName;
		// Added after the first redraw and tagged BackGround. RedrawMenu passes this tag to
		// ClearDraws, where the other calls pass an empty string.
		Draws.Add(FoilDraw.Texture(new Rect(0,0,SCREENWIDTH,SCREENHEIGHT), AssetController.MainMenu_BG, false, "BackGround", new Vector2(), 0));
		// Only the two landscape orientations are allowed; auto-rotation switches between them.
		Screen.autorotateToLandscapeLeft = true;
		Screen.autorotateToLandscapeRight = true;
		Screen.autorotateToPortrait = false;
		Screen.autorotateToPortraitUpsideDown = false;
		Screen.orientation = ScreenOrientation.AutoRotation;
	}

	/// <summary>
	/// Initializes the unibill monetization
	/// </summary>
	private void InitializeUnibill()
	{
		// Handlers are attached before Initialise is called. onBillerReady is what sets
		// billerInitialized, which enables store prices and lets the confirm overlay close.
		Unibiller.onBillerReady += onBillerReady;
		Unibiller.onPurchaseComplete += onPurchased;
		Unibiller.onPurchaseCancelled += onCancelled;
		Unibiller.onPurchaseFailed += onFailed;
		Unibiller.Initialise();
		foreach (UnibillError err in Unibiller.Errors)
			drawWarning += err.ToString()+"\n";
	}
	
	/// <summary>
	/// Store success callback. shopGems still holds the amount of the pack just bought: a positive
	/// amount is added to BattleGems, while 0 (the reset item) sets every hero's savecost back to
	/// 1. PlayerPrefs.Save writes the change out at once.
	/// </summary>
	void onPurchased(PurchasableItem item)
	{
		purchaseDone = true;
		purchaseMessage = "Item Purchased!";
		if(shopGems == 0)
			SaveMeReset();
		else
			SaveContainer.BattleGems += shopGems;
		PlayerPrefs.Save();
	}
	
	/// <summary>
	/// Used by debug builds in place of a store purchase and called directly from DoSalesStuff. It
	/// has the same effect as onPurchased, so a change to one belongs in both.
	/// </summary>
	void SimulateSuccess()
	{
		purchaseDone = true;
		purchaseMessage = "Item Purchased!";
		if(shopGems == 0)
			SaveMeReset();
		else
			SaveContainer.BattleGems += shopGems;
		PlayerPrefs.Save();
	}
	
	/// <summary>
	/// Cancel and fail both set purchaseDone so that Continue on the confirm overlay can close it;
	/// no gems change.
	/// </summary>
	void onCancelled(PurchasableItem item)
	{
		purchaseDone = true;
		purchaseMessage = "Purchase Canceled";
	}
	
	void onFailed(PurchasableItem item)
	{
		purchaseDone = true;
		purchaseMessage = "Purchase Failed...";
		// Errors are appended inside red rich-text colour tags.
		foreach (UnibillError err in Unibiller.Errors) 
			drawWarning += "<color=red>"+err.ToString()+"</color>\n";
	}
	
	/// <summary>
	/// drawWarning is reset to its base text before the state is added, so repeated ready events do
	/// not stack up.
	/// </summary>
	void onBillerReady(UnibillState state)
	{
		drawWarning = INITIALDRAWWARNING;
		drawWarning += "<color=red>Unibiller state: " + state.ToString()+"</color>\n";
		foreach (UnibillError err in Unibiller.Errors) 
			drawWarning += err.ToString()+"\n";
		// Set whatever state is reported, so it marks that the ready callback ran rather than a
		// particular store state.
		billerInitialized = true;
	}

	GUIStyle uiStyle;
	void Awake()
	{
		SoundTool.PlayMusic(AssetController.MENU, true);
		uiStyle = new GUIStyle();
		// Font size scales with FoilDraw.aspectPercentage: at 1.0 it is floor(14 + 2) = 16, and at
		// 0.75 it is floor(10.5 + 2) = 12.
		uiStyle.fontSize = Mathf.FloorToInt(14 * FoilDraw.aspectPercentage + 2);
		uiStyle.font = AssetController.THWACK;
	    uiStyle.normal.textColor = Color.white;
		Application.targetFrameRate = 60;
	}
	
	/// <summary>
	/// Setting a hero name updates the info panel and 3D model at once; DrawMainMenu reapplies the
	/// same name on every redraw.
	/// </summary>
	public string SelectedHero
	{
		get { return _SelectedHero; }
		set 
		{
			_SelectedHero = value;
			SetActiveHero(value);
		}
	}
	
	void Update()
	{
		GameVersionController.EnforceDemoLevelLimitIfApplicable();
		
		HandleDynamicDraws();
		HandleModelRotation();
		ShowFullVersionPopupOnLoadIfApplicable();
		
		// Escape also reports the Android back button, so back quits the application from any menu
		// screen.
		if(Input.GetKey(KeyCode.Escape))
			Application.Quit();
	}
	
	void OnGUI()
	{
		// A lower GUI.depth draws above other OnGUI scripts. The main camera is rendered by hand
		// from OnGUI, which Unity can call more than once per frame.
		GUI.depth = -100;
		Camera.main.Render();
	}
	
	/// <summary>
	/// Removes the screen's items and the hero model, then builds the screen for the current state.
	/// NotInMenu, and any state not listed, draws nothing new.
	/// </summary>
	public void RedrawMenu()
	{
		Draws = FoilDraw.ClearDraws(Draws, "BackGround");
		HeroPortraitDraws.Clear();
		// Destroyed here so that screens without a hero panel show no model; the main screen
		// recreates it through SetActiveHero.
		if(currentHeroModel != null)
			Destroy (currentHeroModel);
		switch(currentMainMenuState)
		{
		case MainMenuState.MainScreen:
			DrawMainMenu();
			break;
		case MainMenuState.Settings:
			DrawSettings();
			break;
		case MainMenuState.WorkshopGems:
			DrawWorkshopGems();
			break;
		case MainMenuState.WorkshopLanding:
			DrawWorkshopLanding();
			break;
		case MainMenuState.WorkshopHero:
			DrawWorkshopHero(ShopUnit);
			break;
		case MainMenuState.WorkshopTroop:
			DrawWorkshopTroop(ShopUnit);
			break;
		default:
			break;
		}
	}
	
	///////////////////////////////////////////////////////////////////////
	//UI Functions
	
	#region UI
	void ShowFullVersionPopupOnLoadIfApplicable()
	{
		// The flag is static and is cleared after one showing, so each time it is set the popup
		// appears once.
		if(showFullVersionPopupOnLoad)
		{
			ShowFullVersionPopup();
			showFullVersionPopupOnLoad = false;
		}
	}
	
	void DrawMainMenu()
	{
		// The portrait grid is drawn first; SetActiveHero runs later in this method, after the
		// buttons.
		DrawHeroes();
		Draws.Add(FoilDraw.Texture(new Rect(16,-64,657,610), AssetController.Img_HeroPortrait_Background, false, "MainMenu", new Vector2(), -1));
		Draws.Add(FoilDraw.Texture(new Rect(32,434,635,328), AssetController.Img_HeroInfo_BG, false, "MainMenu", new Vector2(), -1));
		
		// The play button and its label are kept in fields. HandleDynamicDraws rewrites their
		// texture, text and click action every frame, so the text set here lasts only until the
		// next Update.
		Draws.Add(PlayButton = FoilDraw.Button(new Rect(720,356,273,128), AssetController.Btn_MainMenu_Base, () => LoadMainGame(), true, "MainMenu", new Vector2(), -1));
		Draws.Add(PlayButtonLabel = FoilDraw.Label(new Rect(730,356,233,128), "Play Lv " + SaveContainer.PlayLevel, Color.white, true, "MainMenu", new Vector2(), -2, true, 20));
		
		Draws.Add(FoilDraw.Button(new Rect(720,448,273,128), AssetController.Btn_MainMenu_Base, () => currentMainMenuState = MainMenuState.WorkshopLanding, true, "MainMenu", new Vector2(), -1));
		Draws.Add(FoilDraw.Label(new Rect(720,448,AssetController.Btn_MainMenu_Base.width,AssetController.Btn_MainMenu_Base.height), "Work Shop", Color.white, true, "MainMenu", new Vector2(), -2, true, 20));
		
		// Writes the global watchintro flag through SaveContainer, then loads the CutScene scene.
		Draws.Add(FoilDraw.Button(new Rect(720,632,273,128), AssetController.Btn_MainMenu_Base, () => {SaveContainer.SetBoolValue("global", "watchintro", true); Application.LoadLevel("CutScene");}, true, "MainMenu", new Vector2(), -1));
		Draws.Add(FoilDraw.Label(new Rect(720,632,AssetController.Btn_MainMenu_Base.width,AssetController.Btn_MainMenu_Base.height), "Story", Color.white, true, "MainMenu", new Vector2(), -2, true, 20));

		// Debug-only level and gem controls. Each level change also sets DeepestLevel equal to
		// PlayLevel, so DeepestLevel can go down as well as up.
		if (Debug.isDebugBuild)
		{
			Draws.Add(FoilDraw.Button(new Rect(685, 280, 110, 40), AssetController.Btn_MainMenu_Base, ()=> {SaveContainer.PlayLevel++; SaveContainer.DeepestLevel = SaveContainer.PlayLevel;}, false, "MainMenu", new Vector2(), -1));
			Draws.Add(FoilDraw.Label (new Rect(685, 280, 110, 40), "+1 LEVELS", Color.black, false, "MainMenu", new Vector2(), -2, false, 14));
			Draws.Add(FoilDraw.Button(new Rect(800, 280, 110, 40), AssetController.Btn_MainMenu_Base, ()=> {SaveContainer.PlayLevel--; SaveContainer.DeepestLevel = SaveContainer.PlayLevel;}, false, "MainMenu", new Vector2(), -1));
			Draws.Add(FoilDraw.Label (new Rect(800, 280, 110, 40), "-1 LEVELS", Color.black, false, "MainMenu", new Vector2(), -2, false, 14));
			Draws.Add(FoilDraw.Button(new Rect(685, 328, 110, 40), AssetController.Btn_MainMenu_Base, ()=> {SaveContainer.PlayLevel+=10; SaveContainer.DeepestLevel = SaveContainer.PlayLevel;}, false, "MainMenu", new Vector2(), -1));
			Draws.Add(FoilDraw.Label (new Rect(685, 328, 110, 40), "+10 LEVELS", Color.black, false, "MainMenu", new Vector2(), -2, false, 14));
			Draws.Add(FoilDraw.Button(new Rect(800, 328, 110, 40), AssetController.Btn_MainMenu_Base, ()=> {SaveContainer.BattleGems+=5000;}, false, "MainMenu", new Vector2(), -1));
			Draws.Add(FoilDraw.Label (new Rect(800, 328, 110, 40), "+5000 BG", Color.black, false, "MainMenu", new Vector2(), -2, false, 14));
			// Clears saved data and reloads this scene, so every screen is rebuilt from defaults.
			Draws.Add(FoilDraw.Button(new Rect(915, 328, 110, 40), AssetController.Btn_MainMenu_Base, ()=> {SaveContainer.Clear(); Application.LoadLevel("MainMenu");}, false, "MainMenu", new Vector2(), -1));
			Draws.Add(FoilDraw.Label (new Rect(915, 328, 110, 40), "CLEARDATA", Color.black, false, "MainMenu", new Vector2(), -2, false, 14));
		}
		
		Draws.Add(FoilDraw.Button(new Rect(720,540,273,128), AssetController.Btn_MainMenu_Base, () => currentMainMenuState = MainMenuState.Settings, true, "MainMenu", new Vector2(), -1));
		Draws.Add(FoilDraw.Label(new Rect(720,540,273,128), "Settings", Color.white, true, "MainMenu", new Vector2(), -2,true,20));
		
		Draws.Add(FoilDraw.Texture(new Rect(704,32,300,150), AssetController.LoadingScreen_BattleRecruits, false, "MainMenu", new Vector2(), -1));
		
		// Re-applies the selected hero, because RedrawMenu destroyed the model and the ActiveHero
		// items before this method ran.
		SetActiveHero(SelectedHero);
		
		Draws.Add(FoilDraw.Label(new Rect(655,184,273,68), "BATTLE GEMS", Color.white, true, "MainMenu", new Vector2(), -3, true,28));
		// The flag is read at draw time, so a change made through
		// SetInAppGemShopButtonEnabledState shows on the next redraw.
		if(showInAppGemShopButton)
		Draws.Add(InAppGemShopButton = FoilDraw.Button(new Rect(909,189,80,80), AssetController.Btn_BuyGems, 
		                                   () => {currentMainMenuState = MainMenuState.WorkshopGems;}, true, "MainMenu", new Vector2(30,30), -3));
		// Starts with the current gem count; HandleDynamicDraws refreshes it whenever the count
		// changes.
		Draws.Add(CommanderPoints = FoilDraw.Label(new Rect(700,229,50,48), SaveContainer.BattleGems.ToString(), Color.white, true, "MainMenu", new Vector2(), -2, true, 28, null, false, TextAnchor.MiddleLeft));
		Draws.Add(FoilDraw.Texture(new Rect(889,184,90,90), AssetController.Img_BattleGem, true, "MainMenu", new Vector2(), -2));
		// "{0:t}" is the current culture's short time pattern, for example 14:05 or 2:05 PM.
		Draws.Add(ClockText = FoilDraw.Label(new Rect(900,720,124,50), string.Format("{0:t}", DateTime.Now), Color.white, true, "MainMenu", new Vector2(), -1, true, 20));
	}
	
	public void ClearAllMainMenuDraws()
	{
		Draws = FoilDraw.ClearDraws(Draws, string.Empty, "MainMenu");
	}
	
	/// <summary>
	/// Lays out up to six portraits in three columns of two rows, and mainscreenHeroIndex shifts
	/// the grid by whole columns. With 8 heroes and index 1, startingpoint is 2 and endingpoint is
	/// min(8, 8) = 8, so heroes 2 to 7 are shown.
	/// </summary>
	void DrawHeroes()
	{
		// Arrows are needed only when there are more than six heroes.
		mainscreenHeroIndexNeeded = HeroDataHub.HeroDataInfo.Count > 6;
		int startingpoint = mainscreenHeroIndex * 2;
		int endingpoint = Mathf.Min(startingpoint + 6, HeroDataHub.HeroDataInfo.Count);
		Draws = FoilDraw.ClearDraws(Draws, string.Empty, "HeroPortrait");
		// The column is floor(i/2) and the row is i % 2. For i = 3 the portrait sits at x = 108 +
		// 168 = 276, y = 68 + 180 = 248.
		for(int i = 0; i < endingpoint - startingpoint; i++)
		{
			// Copied on each pass because every lambda that captures a C# for-loop variable shares
			// the same variable. Without the copy, every portrait button would select the hero at
			// the final index.
			int nowInt = i + startingpoint;
			Draws.Add(FoilDraw.Button(new Vector2(108 + Mathf.FloorToInt(i / 2f) * 168, 68 + (i % 2) * 180), HeroDataHub.HeroDataInfo[nowInt].MainScreenPortrait, 
			                          () => SelectedHero = HeroDataHub.HeroDataInfo[nowInt].HeroName, true, "HeroPortrait", new Vector2(), -2, false, null, false));
			Draws.Add(FoilDraw.Label(new Rect(108 + Mathf.FloorToInt(i / 2f) * 168, 74 + (i % 2) * 180 + HeroDataHub.HeroDataInfo[nowInt].MainScreenPortrait.height, HeroDataHub.HeroDataInfo[nowInt].MainScreenPortrait.width, 20), 
			                         HeroDataHub.HeroDataInfo[nowInt].HeroName, Color.white, true, "HeroPortrait", new Vector2(), -2, false, 14));
			// Locked heroes still get a selectable button, with a lock overlay drawn on top.
			// SetActiveHero, HandleDynamicDraws and LoadMainGame use the same five-argument
			// unlocked check, so the four should stay consistent.
			if(!SaveContainer.GetBoolValue(
								HeroDataHub.HeroDataInfo[nowInt].HeroName, 
								"unlocked", 
								HeroDataHub.HeroDataInfo[nowInt].DefaultUnlocked,
				"CHARACTERS", "|" + HeroDataHub.HeroDataInfo[nowInt].HeroName.ToUpper() + "|"))
				Draws.Add(FoilDraw.Texture(new Vector2(108 + Mathf.FloorToInt(i / 2f) * 168, 68 + (i % 2) * 180), AssetController.Img_LockedPortrait, true, "HeroPortrait", new Vector2(), -3));
		}
		if(mainscreenHeroIndexNeeded)
		{
			// The left arrow is live past the first column, and the right arrow is live while
			// heroes remain beyond endingpoint. Grey arrows are plain textures with no click
			// action.
			if(mainscreenHeroIndex > 0)
				Draws.Add(FoilDraw.Button(new Rect(8, 180, 100, 100), AssetController.Btn_ArrowLeft, () => RotateHeroesInMenu(-1), true, "HeroPortrait", new Vector2(), -5));
			else
				Draws.Add(FoilDraw.Texture(new Rect(8, 180, 100, 100), AssetController.Btn_ArrowLeft_Grey, true, "HeroPortrait", new Vector2(), -5));
			if(endingpoint < HeroDataHub.HeroDataInfo.Count)
				Draws.Add(FoilDraw.Button(new Rect(574, 180, 100, 100), AssetController.Btn_ArrowRight, () => RotateHeroesInMenu(1), true, "HeroPortrait", new Vector2(), -5));
			else
				Draws.Add(FoilDraw.Texture(new Rect(574, 180, 100, 100), AssetController.Btn_ArrowRight_Grey, true, "HeroPortrait", new Vector2(), -5));
		}
	}
	
	/// <summary>
	/// Clamps the column index to the range 0 to ceil(count/2) - 3. With 9 heroes the limit is 5 -
	/// 3 = 2, and index 2 shows heroes 4 to 8. With six or fewer heroes the limit is 0.
	/// </summary>
	void RotateHeroesInMenu(int offset)
	{
		mainscreenHeroIndex = Mathf.Max(0, Mathf.Min(mainscreenHeroIndex + offset, Mathf.Max(0,Mathf.CeilToInt(HeroDataHub.HeroDataInfo.Count/2.0f) - 3)));
		Draws = FoilDraw.ClearDraws(Draws, string.Empty, "HeroPortrait");
		DrawHeroes();
	}
	
	/// <summary>
	/// Uses only the first hero whose name matches. An unknown or empty name leaves the panel empty
	/// and currentHeroData unchanged, but the old model and tooltip are still removed.
	/// </summary>
	void SetActiveHero(string toSet)
	{
		Draws = FoilDraw.ClearDraws(Draws, string.Empty, "ActiveHero");
		Draws = FoilDraw.ClearDraws(Draws, string.Empty, "Tooltip");
		if(currentHeroModel != null)
			Destroy (currentHeroModel);
		foreach(HeroData ThisHero in HeroDataHub.HeroDataInfo)
		{
			if(ThisHero.HeroName == toSet)
			{
				currentHeroData = ThisHero;
				if(ThisHero.MainScreenModelPF!=null)
				{
					// The model is turned 180 degrees about Y and scaled by 1.5;
					// HandleModelRotation spins it from there.
					currentHeroModel = (GameObject) Instantiate(ThisHero.MainScreenModelPF, ResMaster.HeroLocation,
				                                            Quaternion.Euler(new Vector3(0,180,0)));
					currentHeroModel.transform.localScale = new Vector3(1.5f, 1.5f, 1.5f);
				}
				Draws.Add(FoilDraw.Label(new Rect(284, 494, 210, 23), ThisHero.HeroName, Color.white, true, "ActiveHero", new Vector2(), -2,true,14));
				Draws.Add(FoilDraw.Label(new Rect(517, 494, 123, 23), "HEALTH:", Color.white, true, "ActiveHero", new Vector2(), -2,true,14));
				Draws.Add(FoilDraw.Label(new Rect(567, 494, 123, 23), ThisHero.Health.ToString(), Color.white, true, "ActiveHero", new Vector2(), -2,true,20));
				Draws.Add(FoilDraw.Label(new Rect(497, 523, 123, 23), "SAVE COST", Color.yellow, true, "ActiveHero", new Vector2(), -2,true,14));
				// Save cost defaults to 1, the same value SaveMeReset writes back.
				Draws.Add(FoilDraw.Label(new Rect(567, 523, 123, 23), SaveContainer.GetFloatValue(ThisHero.HeroName,"savecost",1).ToString(), Color.yellow, true, "ActiveHero", new Vector2(), -2,true,20));
				Draws.Add(FoilDraw.Label(new Rect(274, 523, 105, 23), "HERO TYPE:", Color.white, true, "ActiveHero", new Vector2(), -2,true,14));
				Draws.Add(FoilDraw.Label(new Rect(397, 522, 58, 21), ThisHero.HeroType.ToString(), Color.yellow, true, "ActiveHero", new Vector2(), -2,true,20));
				Draws.Add(FoilDraw.Label(new Rect(329, 582, 65, 15), "ACTIVE", Color.red, true, "ActiveHero", new Vector2(), -2,true,14));
				Draws.Add(FoilDraw.Label(new Rect(296, 687, 150, 15), ThisHero.ActiveName, Color.white, true, "ActiveHero", new Vector2(), -2,true,14));
				// The active and passive buttons open the same tooltip with opposite flags.
				Draws.Add(FoilDraw.Button(new Vector2(329,598), AssetController.Btn_Active_Generic, ()=>ShowToolTip(false, true), true, "ActiveHero", new Vector2(), -2));
				Draws.Add(FoilDraw.Label(new Rect(510, 582, 70, 15), "PASSIVE", Color.cyan, true, "ActiveHero", new Vector2(), -2,true,14));
				Draws.Add(FoilDraw.Label(new Rect(477, 687, 150, 15), ThisHero.PassiveName, Color.white, true, "ActiveHero", new Vector2(), -2,true,14));
				Draws.Add(FoilDraw.Button(new Vector2(510,598), AssetController.Btn_Passive_Generic, ()=>ShowToolTip(true, false), true, "ActiveHero", new Vector2(), -2));
				// Locked heroes get chains over the whole info panel. Play is blocked separately
				// by the play-button logic in HandleDynamicDraws.
				if(!SaveContainer.GetBoolValue(
									ThisHero.HeroName, 
									"unlocked", 
									ThisHero.DefaultUnlocked,
					"CHARACTERS", "|" + ThisHero.HeroName.ToUpper() + "|"))
					Draws.Add(FoilDraw.Texture(new Rect(16,434,667,328), AssetController.Img_LockedChains, false, "ActiveHero", new Vector2 (), -3));
				break;
			}
		}
	}
	
	/// <summary>
	/// Spends GemCost only when the balance covers it. It then redraws the portrait grid and the
	/// panel so the lock overlays disappear.
	/// </summary>
	void BuyHero()
	{
		if(SaveContainer.BattleGems >= currentHeroData.GemCost)
		{
			SaveContainer.SetBoolValue(currentHeroData.HeroName, "unlocked", true);
			SaveContainer.BattleGems -= currentHeroData.GemCost;
			DrawHeroes();
			SetActiveHero(currentHeroData.HeroName);
		}
	}
	
	/// <summary>
	/// Centres a box on the 1024 by 768 screen whose height is the base height plus the icon
	/// height. For a 128 by 128 icon: height = 260 + 128 = 388, y = 384 - 194 = 190, x = 512 - 195
	/// = 317, and the icon is shifted right by (390 - 128) / 2 = 131.
	/// </summary>
	void ShowToolTip(bool showPassive = false, bool showActive = false)
	{
		// Only one tooltip exists at a time; opening another replaces it.
		Draws = FoilDraw.ClearDraws(Draws, string.Empty, "Tooltip");
		// Only showPassive is tested, so with both flags false the active ability is shown.
		Texture2D iconToDraw = showPassive?currentHeroData.MainScreenPassiveImage : 
											currentHeroData.MainScreenActiveImage;
		float width = HERODESCRIPTIONBOXWIDTH;
		float iconHeight = iconToDraw.height;
		float height = HERODESCRIPTIONBOXHEIGHT + iconHeight;
		float y = (SCREENHEIGHT/2)-(height/2);
		float x = (SCREENWIDTH/2)-(width/2);
		float centeringOffset = (width - iconToDraw.width) / 2;
		string nameToDisplay = showPassive? currentHeroData.PassiveName : currentHeroData.ActiveName;
		string explanationToDisplay = showPassive? currentHeroData.PassiveExplanation : currentHeroData.ActiveExplanation;
		string noteToDisplay = showPassive? currentHeroData.PassiveNote : currentHeroData.ActiveNote;
		Draws.Add(FoilDraw.Texture(new Rect(x,y,width,height), AssetController.Img_GreyAbilityBox, false, "Tooltip", new Vector2(), -14)); 	//background
		Draws.Add(FoilDraw.Texture(new Rect(x,y,iconToDraw.width,iconToDraw.height), iconToDraw, true, "Tooltip", new Vector2(centeringOffset, 0), -15));//icon
		Draws.Add(FoilDraw.Label(new Rect(x,y+iconHeight-50,width,200), nameToDisplay, Color.white, false, "Tooltip", new Vector2(), -15, true, 28)); //name
		Draws.Add(FoilDraw.Label(new Rect(x+16,y+40+iconHeight,width-32,200), explanationToDisplay, Color.white, false, "Tooltip", new Vector2(), -15, true, 20, AssetController.soupofjustice, true)); //explanation
		Draws.Add(FoilDraw.Label(new Rect(x+16,y+120+iconHeight,width-32,200), noteToDisplay, Color.red, false, "Tooltip", new Vector2(), -15, true, 20, AssetController.soupofjustice, true)); //note
		// Anchored at the box's top-right corner and shifted left by its own width, so the close
		// button sits inside the box.
		Draws.Add(FoilDraw.Button(new Vector2(x+width, y), AssetController.Btn_X, 
		                          () => Draws=FoilDraw.ClearDraws(Draws, string.Empty, "Tooltip"), 
		                          true, "Tooltip", new Vector2(-AssetController.Btn_X.width,0), -15)); //close button
	}
	
	/// <summary>
	/// Covers the screen with a store-styled panel at depths -20 to -25. Every item is tagged
	/// Tooltip, so one ClearDraws call removes the whole popup.
	/// </summary>
	public void ShowFullVersionPopup()
	{
		Draws = FoilDraw.ClearDraws(Draws, string.Empty, "MainMenu");
		Draws = FoilDraw.ClearDraws(Draws, string.Empty, "HeroPortrait");
		Draws = FoilDraw.ClearDraws(Draws, string.Empty, "ActiveHero");
		Draws = FoilDraw.ClearDraws(Draws, string.Empty, "Tooltip");
		// Hidden rather than destroyed so that Back can show it again.
		if(currentHeroModel != null)
			currentHeroModel.SetActive(false);
		Draws.Add(FoilDraw.Texture(new Rect(0f, 0f, SCREENWIDTH, SCREENHEIGHT), AssetController.Img_BlurryBG, false, "Tooltip", new Vector2(), -20));
		// Spans x from 102.4 to 921.6, ten percent in from each side of the 1024-wide screen.
		Draws.Add(FoilDraw.Texture(Util.RectFromMinMax(102.4f, 0f, 921.6f, 768f), AssetController.Img_Store_BG, false, "Tooltip", new Vector2(), -21));
		
		Rect titleRect = Util.RectCenteredAt(512f, 103.68f, 512f, 115.2f);
		Draws.Add(FoilDraw.Label(titleRect, "Demo Completed!", Color.black, true, "Tooltip", new Vector2(), -23, false, 50));
		
		Rect upperDescRect = Util.RectCenteredAt(512f, 215.04f, 204.8f*4f, 57.6f*4f);
		Draws.Add(FoilDraw.Label(upperDescRect, "Enjoying Battle Recruits?\nThere’s a TON more fun in the full version!", 
		                         new Color(0f, 0.14f, 0.27f), true, "Tooltip", new Vector2(), -23, false, 25));
		
		Rect lowerDescRect = Util.RectCenteredAt(512f, 384f, 204.8f*4f, 57.6f*4f);
		Draws.Add(FoilDraw.Label(lowerDescRect,
			"- 8 unique Heroes!\n"+
			"- Tons more troops!\n"+
			"- Play past level 20!\n"+
			"- Infinite number of levels!\n"+
			"- Levels get more challenging!", 
		         new Color(0.99f,0.44f,0.12f), true, "Tooltip", new Vector2(), -23, false, 25));
			
		float Nek2xWidth = 0.65f * AssetController.Img_Port_NekRow.width;
		float Nek2xHeight = 0.65f * AssetController.Img_Port_NekRow.height;
		Rect Nek2xPosition = Util.RectCenteredAt(153.6f, 422.4f, Nek2xWidth, Nek2xHeight);
		Draws.Add(FoilDraw.Texture(Nek2xPosition, AssetController.Img_Port_NekRow, false, "Tooltip", new Vector2(), -25));
			
		float RG2xWidth = 0.525f * AssetController.Img_Port_Cherry.height;
		float RG2xHeight = 0.525f * AssetController.Img_Port_Cherry.height;
		Rect RG2xPosition = Util.RectCenteredAt(870.4f, 437.76f, -RG2xWidth, RG2xHeight);
		Draws.Add(FoilDraw.Texture(RG2xPosition, AssetController.Img_Port_RockGolem, false, "Tooltip", new Vector2(), -25));
			
		Rect backButtonRect = Util.RectCenteredAt(153.6f, 714.24f, 256f, 115.2f);
		// Back re-shows the model, removes the popup and redraws the current state, which rebuilds
		// the groups cleared at the top of this method.
		Draws.Add(FoilDraw.Button(backButtonRect, AssetController.Btn_MainMenu_Base, () => {
			if(currentHeroModel != null)
				currentHeroModel.SetActive(true);
			Draws = FoilDraw.ClearDraws(Draws, string.Empty, "Tooltip");
			RedrawMenu();
		}, true, "Tooltip", new Vector2(), -22));
		Draws.Add(FoilDraw.Label(backButtonRect, "Back", Color.white, true, "Tooltip", new Vector2(), -23, true, 30));
		
		Rect buyButtonRect = Util.RectCenteredAt(512f, 560.64f, 435.2f, 115.2f);
		// Opens the full game's store page through Application.OpenURL.
		Draws.Add(FoilDraw.Button(buyButtonRect, AssetController.Btn_MainMenu_Green, () => {
			Application.OpenURL("https://play.google.com/store/apps/details?id=com.ralnetec.BattleRecruits&hl=en");
		}, true, "Tooltip", new Vector2(), -22));
		Draws.Add(FoilDraw.Label(buyButtonRect, "Buy Full Version", Color.white, true, "Tooltip", new Vector2(), -23, true, 30));
	}
	
	/// <summary>
	/// Each slider starts at the current volume, and HandleDynamicDraws copies its value back every
	/// frame, so volume changes apply while the slider is dragged.
	/// </summary>
	void DrawSettings()
	{
		Draws.Add(FoilDraw.Button(new Rect(16,632,273,128), AssetController.Btn_MainMenu_Base, () => currentMainMenuState = MainMenuState.MainScreen, true, "Settings", new Vector2(), -1));
		Draws.Add(FoilDraw.Label(new Rect(16,632,273,128), "Back", Color.white, true, "Settings", new Vector2(), -2,true,20));

		Draws.Add(FoilDraw.Texture(new Vector2(360,460), AssetController.Img_Credits, true, "Settings", new Vector2(), -1));
		Draws.Add(FoilDraw.Label(new Rect(0,610,1024,0), "Executive Producers - Alex Rowan & Sam Pike\nArt - Dana Holt\n" +
		                                           "Maintenance Programmer - Lee Marsh\nStory Illustrations - Robin Vale\nMusic - Casey Lund", Color.white, true, string.Empty, new Vector2(), -2, false, 20, null, false, TextAnchor.MiddleCenter));
		Draws.Add(FoilDraw.Label(new Rect(0,720,1024,40), "(c) MeldaRo 2014", Color.white, true, "Settings", new Vector2(), -2,false,14));
		Draws.Add(FoilDraw.Texture(new Vector2(389,28), AssetController.Img_Audio, true, "Settings", new Vector2(), -1));
		Draws.Add(FoilDraw.Label(new Rect(200,76,216,128), "Sound FX", Color.white, true, "Settings", new Vector2(), -2,true,28));
		Draws.Add(SoundSlider = FoilDraw.Slider(new Rect(200,174,216,64), imageDepth:-1, minValue: 0, maxValue: 100, clearTitle: "Settings", defaultValue: SoundTool.SoundVolume));
		Draws.Add(FoilDraw.Label(new Rect(608,76,216,128), "Music", Color.white, true, "Settings", new Vector2(), -2,true,28));
		Draws.Add(MusicSlider = FoilDraw.Slider(new Rect(608,174,216,64), imageDepth:-1, minValue: 0, maxValue: 100, clearTitle: "Settings", defaultValue: SoundTool.MusicVolume));
		Draws.Add(FoilDraw.Texture(new Vector2(832, 672), AssetController.Img_MeldaRo_Logo, true, "Settings", new Vector2(), -1));
		
		// Debug-only controls: one returns to level one with the tutorial flag set, the other
		// grants everything through UpgradeEveryoneButton.
		if (Debug.isDebugBuild)
		{
			Draws.Add(FoilDraw.Button(new Rect(670, 308, 150, 100), AssetController.Btn_MainMenu_Base, ()=> {SaveContainer.DPad = false; SaveContainer.PlayLevel = 1; SaveMeReset(); TutorialHandler.TutorialFlag = true;  SaveContainer.DeepestLevel = SaveContainer.PlayLevel;}, true, "MainMenu", new Vector2(), -1));
			Draws.Add(FoilDraw.Label (new Rect(670, 308, 150, 100), "GO TO LEVEL ONE", Color.white, true, "MainMenu", new Vector2(), -2, true, 14));
			Draws.Add(FoilDraw.Button(new Rect(470, 308, 150, 100), AssetController.Btn_MainMenu_Base, ()=> {UpgradeEveryoneButton();}, true, "MainMenu", new Vector2(), -1));
			Draws.Add(FoilDraw.Label (new Rect(470, 308, 150, 100), "UNLOCK EVERYTHING", Color.white, true, "MainMenu", new Vector2(), -2, true, 14));
		}
	}
	/// <summary>
	/// Polls the retained items every frame. Each reference goes through Unity's implicit object
	/// test, which is false for null or destroyed objects, because these fields keep pointing at
	/// items from earlier screens.
	/// </summary>
	void HandleDynamicDraws()
	{
		if(SoundSlider)
			SoundTool.SoundVolume = SoundSlider.CheckValue;
		if(MusicSlider)
			SoundTool.MusicVolume = MusicSlider.CheckValue;
		// CalculationNumber holds the last count shown, so the text is rebuilt only when
		// BattleGems changes.
		if(CommanderPoints && CommanderPoints.CalculationNumber != SaveContainer.BattleGems)
		{
			CommanderPoints.CalculationNumber = SaveContainer.BattleGems;
			CommanderPoints.Text = SaveContainer.BattleGems.ToString();
		}
		// Runs on every 30th frame, about once a second at the 30 fps target set in Start.
		if(ClockText && (Time.frameCount % 30 == 0))
		{
			ClockText.Text = string.Format("{0:t}", DateTime.Now);
		}
		if(shopText)
		{
			// Release builds show a connection problem until the biller reports ready, and
			// purchaseMessage stays hidden until then.
			if(!billerInitialized && !Debug.isDebugBuild)
				shopText.Text = "Problem connecting to the shop\nRestart the application?";
			else
				shopText.Text = purchaseMessage;
		}
		if(shopGemHeader && shopGemHeader.CalculationNumber != SaveContainer.BattleGems)
		{
			shopGemHeader.CalculationNumber = SaveContainer.BattleGems;
			shopGemHeader.Text = SaveContainer.BattleGems.ToString();
		}
		// Runs every frame, so unlocking a hero or changing the tutorial flag updates the Play
		// button without a redraw.
		if(PlayButton && currentHeroData)
		{
			if(SaveContainer.GetBoolValue(
								currentHeroData.HeroName, 
								"unlocked", 
								currentHeroData.DefaultUnlocked,
				"CHARACTERS", "|" + currentHeroData.HeroName.ToUpper() + "|"))
			{
				PlayButton.TextureToDraw = AssetController.Btn_MainMenu_Base;
				if(PlayButtonLabel)
				{
					// The tutorial label takes priority over the level number.
					if(TutorialHandler.TutorialFlag)
						PlayButtonLabel.Text = "Play Tutorial";
					else
						PlayButtonLabel.Text = "Play Lv " + SaveContainer.PlayLevel;
					PlayButtonLabel.FontColor = Color.white;
				}
				if(PlayButtonGems)
				{
					PlayButtonGems.gameObject.SetActive(false);
				}
				// The click action is replaced every frame, so the action set in DrawMainMenu is
				// overridden in both branches.
				PlayButton.DoClickAction = () => LoadMainGame();
			}
			else
			{
				// A locked hero gets a grey button that opens the full-version popup instead of
				// loading the game.
				PlayButton.TextureToDraw = AssetController.Btn_MainMenu_Grey;
				PlayButtonLabel.Text = "Full Game Only";
				PlayButtonLabel.FontColor = Color.yellow;
				PlayButton.DoClickAction = () => ShowFullVersionPopup();
			}
		}
	}
	
	/// <summary>
	/// Only stores the flag; buttons that are already drawn stay until the next redraw.
	/// </summary>
	public void SetInAppGemShopButtonEnabledState(bool isEnabled)
	{
		showInAppGemShopButton = isEnabled;
	}
	
	/// <summary>
	/// Checks the unlock again before handing the hero to MainGameController and loading the game
	/// scene, so an outdated click cannot start a locked hero.
	/// </summary>
	void LoadMainGame()
	{
		if(SaveContainer.GetBoolValue(currentHeroData.HeroName, "unlocked", currentHeroData.DefaultUnlocked, "CHARACTERS", "|" + currentHeroData.HeroName.ToUpper() + "|"))
		{
			MainGameController.PlayHeroData = currentHeroData;
			Application.LoadLevel("MainGame");
		}
	}
	void LoadTutorial()//never gets called
	{
		if(SaveContainer.GetBoolValue(currentHeroData.HeroName, "unlocked", currentHeroData.DefaultUnlocked))
		{
			MainGameController.PlayHeroData = currentHeroData;
			Application.LoadLevel("MainGame");
		}
	}
	/// <summary>
	/// Drag area for spinning the model. It is computed once through AspectRatioRect on first use
	/// and then kept, so a later resolution change does not move it.
	/// </summary>
	Rect modelBox;
	float SpinAmount = 0;
	bool PressDown = false;
	void HandleModelRotation()
	{
		if(currentHeroModel)
		{
			// An all-zero Rect means the area has not been computed yet.
			if (modelBox == new Rect())
				modelBox = FoilDraw.AspectRatioRect(new Rect(32,464,220,247));
			// A drag starts only when a new press lands inside the box, and it ends as soon as the
			// pointer leaves the box.
			if(!PressDown && InputHandler.NewPointerInside(modelBox))
				PressDown = true;
			else if (PressDown && !InputHandler.PointerInside(modelBox))
				PressDown = false;
			if(PressDown)
				SpinAmount += InputHandler.ThisController().SwipeDelta.x * -4;
			
			currentHeroModel.transform.eulerAngles = new Vector3(0, currentHeroModel.transform.eulerAngles.y + (SpinAmount * Time.deltaTime), 0);
			// Spin decays toward zero at 180 degrees per second and is capped at ±720. At 30 fps a
			// spin of -40 turns the model about -1.3 degrees that frame, then decays to -34.
			SpinAmount =  Mathf.Clamp(Mathf.MoveTowards(SpinAmount, 0, Time.deltaTime * 180f), -720, 720);
		}
	}
	#region Workshop
	/// <summary>
	/// Draws the shared shop header, then both carousels at their saved positions; an offset of 0
	/// only re-clamps the indexes.
	/// </summary>
	void DrawWorkshopLanding()
	{
		Draws.Add(FoilDraw.Button(new Rect(16,632,273,128), AssetController.Btn_MainMenu_Base, () => currentMainMenuState = MainMenuState.MainScreen, true, "WorkshopHeader", new Vector2(), -1));
		Draws.Add(FoilDraw.Label(new Rect(16,632,273,128), "Back", Color.white, true, "WorkshopHeader", new Vector2(), -2, true, 20));
		Draws.Add(FoilDraw.Texture(new Rect(700, 20, 300, 100), AssetController.Img_Store_GemCountBG, false, "WorkshopHeader", new Vector2(), -1));
		Draws.Add(FoilDraw.Texture(new Rect(970, 10, 100, 100), AssetController.Img_BattleGem, true, "WorkshopHeader", new Vector2(-70,5), -2));
		Draws.Add(shopGemHeader = FoilDraw.Label(new Rect(780, 30, 50, 80), SaveContainer.BattleGems.ToString(), Color.white, false, "WorkshopHeader", new Vector2(), -2, true, 38, null, false, TextAnchor.MiddleCenter));
		if(showInAppGemShopButton)
			Draws.Add(InAppGemShopButton = FoilDraw.Button(new Rect(990,40,60,60), AssetController.Btn_BuyGems, 
		                                   () => {currentMainMenuState = MainMenuState.WorkshopGems;}, true, "WorkshopHeader", new Vector2(-50,25), -3));
		Draws.Add(FoilDraw.Texture(new Rect(200, 80, 624, 608), AssetController.Img_Store_BG, false, "WorkshopHeader", new Vector2(), -1));
		Draws.Add(FoilDraw.Label(new Rect(200, 80, 624, 160), "WELCOME TO THE WORKSHOP!", Color.white, false, "WorkshopLanding", new Vector2(), -3, true, 20));
	
		RotateHeroesInWorkshop(0);
		RotateTroopsInWorkshop(0);
		
	}
	/// <summary>
	/// Shows three heroes starting at heroesIndex, clamped to the range 0 to count - 3. With 8
	/// heroes the index runs from 0 to 5, and with three or fewer heroes both arrows are grey.
	/// </summary>
	void RotateHeroesInWorkshop(int offset)
	{
		Draws = FoilDraw.ClearDraws(Draws, string.Empty, "HeroRotation");
		Draws.Add(FoilDraw.Label(new Rect(200, 135, 624, 160), "HEROES", new Color(0.28235295f, 0.18039216f, 0.19215687f), false, "WorkshopLanding", new Vector2(), -3, false, 20));
		
		int lastStartingpoint = Mathf.Max(0,HeroDataHub.HeroDataInfo.Count - 3);
		heroesIndex = Mathf.Clamp(heroesIndex + offset, 0, lastStartingpoint);
		if(heroesIndex > 0)
			Draws.Add(FoilDraw.Button(new Rect(140, 270, 100, 100), AssetController.Btn_ArrowLeft, () => RotateHeroesInWorkshop(-1), true, "HeroRotation", new Vector2(), -3));
		else
			Draws.Add(FoilDraw.Texture(new Rect(140, 270, 100, 100), AssetController.Btn_ArrowLeft_Grey, true, "HeroRotation", new Vector2(), -3));
		if(heroesIndex < lastStartingpoint)
			Draws.Add(FoilDraw.Button(new Rect(800, 270, 100, 100), AssetController.Btn_ArrowRight, () => RotateHeroesInWorkshop(1), true, "HeroRotation", new Vector2(), -3));
		else
			Draws.Add(FoilDraw.Texture(new Rect(800, 270, 100, 100), AssetController.Btn_ArrowRight_Grey, true, "HeroRotation", new Vector2(), -3));
		
		for(int i = 0; i < 3; i++)
		{
			if(HeroDataHub.HeroDataInfo.Count > heroesIndex + i)
			{
				// Copied into a local so each button's lambda keeps its own name.
				string UnitName = HeroDataHub.HeroDataInfo[heroesIndex + i].HeroName;
				// Uses the three-argument unlocked check, unlike the main screen. Locked heroes
				// are drawn as a plain texture under a lock overlay, so they cannot open an
				// upgrade page.
				if(SaveContainer.GetBoolValue(
									UnitName, 
									"unlocked", 
									HeroDataHub.HeroDataInfo[heroesIndex + i].DefaultUnlocked))
				{
					Draws.Add(FoilDraw.Button(new Rect(250 + 180*i, 230, 160, 160), HeroDataHub.HeroDataInfo[heroesIndex + i].ShopSelection, () =>
					{ShopUnit = UnitName; currentMainMenuState=MainMenuState.WorkshopHero;}, true, "HeroRotation", new Vector2(), -3));
				}
				else
				{
					Draws.Add(FoilDraw.Texture(new Rect(250 + 180*i, 230,160,160), HeroDataHub.HeroDataInfo[heroesIndex + i].ShopSelection, true, "HeroRotation", new Vector2(), -3));
					Draws.Add(FoilDraw.Texture(new Rect(256 + 180*i, 230,154,154), AssetController.Img_LockedPortrait, true, "HeroRotation", new Vector2 (), -5));
				}
				Draws.Add(FoilDraw.Label(new Rect(290 + 180*i, 344, 80,30), HeroDataHub.HeroDataInfo[heroesIndex + i].HeroName, new Color(0.28235295f, 0.18039216f, 0.19215687f), true, "HeroRotation", new Vector2(), -4, false, 14));
				// Draws one star per saved level, stacked upward 30 units at a time from an offset
				// of (90, 90), with later stars at a higher depth value. The level is a float, so
				// a value of 1.5 would draw 2 stars.
				for(int j = 0; j < SaveContainer.GetFloatValue(UnitName,"level",0); j++)
				{
					Draws.Add(FoilDraw.Texture(new Rect(250 + 180*i, 230, 60, 60), AssetController.Img_UnitLevel_Star, true, "HeroRotation", new Vector2(90, 90-(j*30)), -8 + j));
				}
			}
		}
	}
	/// <summary>
	/// Same layout as the hero carousel one row lower. Troops have no lock check, so every troop
	/// opens its upgrade page.
	/// </summary>
	void RotateTroopsInWorkshop(int offset)
	{
		Draws = FoilDraw.ClearDraws(Draws, string.Empty, "TroopRotation");
		Draws.Add(FoilDraw.Label(new Rect(200, 350, 624, 160), "TROOPS", new Color(0.28235295f, 0.18039216f, 0.19215687f), false, "WorkshopLanding", new Vector2(), -3, false, 20));
		
		int lastStartingpoint = Mathf.Max(0,TroopDataHub.TroopDataInfo.Count - 3);
		troopsIndex = Mathf.Clamp(troopsIndex + offset, 0, lastStartingpoint);
		if(troopsIndex > 0)
			Draws.Add(FoilDraw.Button(new Rect(140, 485, 100, 100), AssetController.Btn_ArrowLeft, () => RotateTroopsInWorkshop(-1), true, "TroopRotation", new Vector2(), -3));
		else
			Draws.Add(FoilDraw.Texture(new Rect(140, 485, 100, 100), AssetController.Btn_ArrowLeft_Grey, true, "TroopRotation", new Vector2(), -3));
		if(troopsIndex < lastStartingpoint)
			Draws.Add(FoilDraw.Button(new Rect(800, 485, 100, 100), AssetController.Btn_ArrowRight, () => RotateTroopsInWorkshop(1), true, "TroopRotation", new Vector2(), -3));
		else
			Draws.Add(FoilDraw.Texture(new Rect(800, 485, 100, 100), AssetController.Btn_ArrowRight_Grey, true, "TroopRotation", new Vector2(), -3));
		
		for(int i = 0; i < 3; i++)
		{
			if(TroopDataHub.TroopDataInfo.Count > troopsIndex + i)
			{
				string UnitName = TroopDataHub.TroopDataInfo[troopsIndex + i].TroopName;
				Draws.Add(FoilDraw.Button(new Rect(250 + 180*i, 445, 160, 160), TroopDataHub.TroopDataInfo[troopsIndex + i].ShopSelection, () =>
					{ShopUnit = UnitName; currentMainMenuState=MainMenuState.WorkshopTroop;}, true, "TroopRotation", new Vector2(), -3));
				for(int j = 0; j < SaveContainer.GetFloatValue(UnitName,"level",0); j++)
				{
					Draws.Add(FoilDraw.Texture(new Rect(250 + 180*i, 445, 60, 60), AssetController.Img_UnitLevel_Star, true, "TroopRotation", new Vector2(90, 90-(j*30)), -8 + j));
				}
			}
		}
	}
	/// <summary>
	/// Back returns to returnToState. Both Back and the item buttons ignore clicks while
	/// enableButtons is false during a purchase.
	/// </summary>
	void DrawWorkshopGems()
	{
		Draws.Add(FoilDraw.Button(new Rect(16,632,273,128), AssetController.Btn_MainMenu_Base, 
		                          () => {if(enableButtons)currentMainMenuState=returnToState;}, true, "WorkshopHeader", new Vector2(), -3));
		Draws.Add(FoilDraw.Label(new Rect(16,632,273,128), "Back", Color.white, true, "WorkshopHeader", new Vector2(), -4, true, 20));
		Draws.Add(FoilDraw.Texture(new Rect(700, 20, 300, 100), AssetController.Img_Store_GemCountBG, false, "WorkshopHeader", new Vector2(), -1));
		Draws.Add(FoilDraw.Texture(new Rect(970, 10, 100, 100), AssetController.Img_BattleGem, true, "WorkshopHeader", new Vector2(-70,5), -2));
		Draws.Add(shopGemHeader = FoilDraw.Label(new Rect(780, 30, 50, 80), SaveContainer.BattleGems.ToString(), Color.white, false, "WorkshopHeader", new Vector2(), -2, true, 38, null, false, TextAnchor.MiddleCenter));
		Draws.Add(FoilDraw.Texture(new Rect(200, 80, 624, 608), AssetController.Img_Store_BG, false, "WorkshopHeader", new Vector2(), -1));
		Draws.Add(FoilDraw.Label(new Rect(200, 80, 624, 160), "GRAB SOME GEMS FROM THE STORE!", Color.white, false, "WorkshopGems", new Vector2(), -3, true, 21));
		// Each pack passes its fallback price and gem amount. The last item passes no amount, so
		// shopGems becomes 0 and onPurchased runs SaveMeReset instead of adding gems.
		DrawShopItem("BattleRecruits.BunchaGems", new Rect(220,210,200,200), AssetController.Btn_BunchaGems_Blank, 0.99f, 150);
		DrawShopItem("BattleRecruits.WholottaGems", new Rect(420,210,200,200), AssetController.Btn_WholottaGems_Blank, 1.99f, 500);
		DrawShopItem("BattleRecruits.BucketaGems", new Rect(620,210,200,200), AssetController.Btn_BucketaGems_Blank, 4.99f, 2000);
		DrawShopItem("BattleRecruits.BoxaGems", new Rect(220,410,200,200), AssetController.Btn_BoxaGems_Blank, 9.99f, 10000);
		DrawShopItem("BattleRecruits.TruckloadaGems", new Rect(420,410,200,200), AssetController.Btn_TruckloadaGems_Blank, 19.99f, 1000000);
		DrawShopItem("BattleRecruits.SaveMe", new Rect(620,410,200,200), AssetController.Btn_SaveMeReset, 0.99f);
	}
	/// <summary>
	/// Draws one store button plus its price and gem-count labels at fixed offsets inside the icon.
	/// </summary>
	void DrawShopItem(string identifier, Rect location, Texture2D icon, float defaultPrice = 0, int gemAmount = 0)
	{
		Draws.Add(FoilDraw.Button(location, icon, () => {if(enableButtons) DoSalesStuff(identifier, gemAmount);}, true, "WorkshopGems", new Vector2(), -3));
		// The store's localized price is used only off the web player, once the biller is ready
		// and both the item and its price string exist. Otherwise defaultPrice is formatted with
		// the current culture's currency pattern and a warning is appended.
		if(!Application.isWebPlayer
		&& Unibiller.GetPurchasableItemById(identifier) != null
		&& Unibiller.GetPurchasableItemById(identifier).localizedPriceString != null && billerInitialized)
			Draws.Add(FoilDraw.Label(new Rect(location.x, location.y, 50, 50), string.Format("{0:C}", Unibiller.GetPurchasableItemById(identifier).localizedPriceString), Color.white, true, "WorkshopGems", new Vector2(30,140), -4,true,20));
		else
		{
			Draws.Add(FoilDraw.Label(new Rect(location.x, location.y, 50, 50), defaultPrice.ToString("C"), Color.white, true, "WorkshopGems", new Vector2(30,140), -4,true,20));
			drawWarning += "<color=red>Defaulting price</color>\n";
		}
		// "N0" adds group separators and no decimals, so 1000000 shows as 1,000,000 in an English
		// culture; an amount of 0 shows nothing.
		Draws.Add(FoilDraw.Label(new Rect(location.x, location.y, 50, 50), gemAmount>0?gemAmount.ToString("N0"):string.Empty, Color.white, true, "WorkshopGems", new Vector2(80,30), -4, true, 20));
	}
	/// <summary>
	/// Upgrade page for the troop named TroopName. Only the first troop with that name is drawn,
	/// and an unknown name leaves only the header.
	/// </summary>
	void DrawWorkshopTroop(string TroopName)
	{
		Draws.Add(FoilDraw.Button(new Rect(16,632,273,128), AssetController.Btn_MainMenu_Base, () => currentMainMenuState = MainMenuState.WorkshopLanding, true, "WorkshopHeader", new Vector2(), -1));
		Draws.Add(FoilDraw.Label(new Rect(16,632,273,128), "Back", Color.white, true, "WorkshopHeader", new Vector2(), -2, true, 20));
		Draws.Add(FoilDraw.Texture(new Rect(700, 20, 300, 100), AssetController.Img_Store_GemCountBG, false, "WorkshopHeader", new Vector2(), -1));
		Draws.Add(FoilDraw.Texture(new Rect(970, 10, 100, 100), AssetController.Img_BattleGem, true, "WorkshopHeader", new Vector2(-70,5), -2));
		Draws.Add(shopGemHeader = FoilDraw.Label(new Rect(780, 30, 50, 80), SaveContainer.BattleGems.ToString(), Color.white, false, "WorkshopHeader", new Vector2(), -2, true, 38, null, false, TextAnchor.MiddleCenter));
		if(showInAppGemShopButton)
			Draws.Add(InAppGemShopButton = FoilDraw.Button(new Rect(990,40,60,60), AssetController.Btn_BuyGems, 
		                                   () => {currentMainMenuState = MainMenuState.WorkshopGems;}, true, "WorkshopHeader", new Vector2(-50,25), -3));
		Draws.Add(FoilDraw.Texture(new Rect(200, 80, 624, 608), AssetController.Img_Store_BG, false, "WorkshopHeader", new Vector2(), -1));
		Draws.Add(FoilDraw.Label(new Rect(260, 80, 624, 160), ShopUnit, new Color(0.28235295f, 0.18039216f, 0.19215687f), false, "WorkshopLanding", new Vector2(), -3, false, 20));
		foreach(TroopData troop in TroopDataHub.TroopDataInfo)
		{
			if(troop.TroopName == TroopName)
			{
				// The saved float level is truncated to an int; levels run from 0 to 3.
				int currentLevel = (int)SaveContainer.GetFloatValue(TroopName, "level", 0);
				// Cost grows linearly: a base of 100 and scaling of 50 at level 2 give 100 + 2 ×
				// 50 = 200.
				int Cost = troop.BaseGemsToUpgrade + (int)currentLevel * troop.ScalingGemsToUpgrade;
				
				// At level 3 each stat shows the max bar. Below that, the filled part is 5 + 55 ×
				// (level + 1) wide (60 at level 0, 170 at level 2), and the "+N" gain for the next
				// level sits at offset 53 × (level + 1).
				if (currentLevel == 3)
					Draws.Add(FoilDraw.Texture(new Rect(530, 240, 210, 32), AssetController.Img_LevelBar_Max, true, "WorkshopTroop", new Vector2(), -3));
				else
				{
					Draws.Add(FoilDraw.Texture(new Rect(530, 240, 210, 32), AssetController.Img_LevelBar_BG, true, "WorkshopTroop", new Vector2(), -3));
					Draws.Add(FoilDraw.Texture(new Rect(530, 240, 5+55*(currentLevel+1), 32), AssetController.Img_LevelBar_Full2, true, "WorkshopTroop", new Vector2(), -5));
					Draws.Add(FoilDraw.Texture(new Rect(525, 240, 60, 32), AssetController.Img_LevelBar_Empty234, true, "WorkshopTroop", new Vector2(53*(currentLevel+1), 0), -4));
					Draws.Add(FoilDraw.Label(new Rect(525, 240, 60, 32), "+" + troop.HealthPerLevel, new Color(0f, 100/255f, 0f), true, "WorkshopTroop", new Vector2(53*(currentLevel+1), 0), -5,false,14));
				}
				// The value shown is the base stat plus the per-level gain times the level.
				string healthAmt = (troop.Health + troop.HealthPerLevel * currentLevel).ToString();
				Draws.Add(FoilDraw.Label(new Rect(530, 240, 60, 32), healthAmt, Color.white, true, "WorkshopTroop", new Vector2(), -6,true,14));
				Draws.Add(FoilDraw.Label(new Rect(530, 190, 200, 50), "Health", new Color(0.28235295f, 0.18039216f, 0.19215687f), true, "WorkshopTroop", new Vector2(), -3, false, 18));
				
				if (currentLevel == 3)
					Draws.Add(FoilDraw.Texture(new Rect(530, 320, 210, 32), AssetController.Img_LevelBar_Max, true, "WorkshopTroop", new Vector2(), -3));
				else
				{
					Draws.Add(FoilDraw.Texture(new Rect(530, 320, 210, 32), AssetController.Img_LevelBar_BG, true, "WorkshopTroop", new Vector2(), -3));
					Draws.Add(FoilDraw.Texture(new Rect(530, 320, 5+55*(currentLevel+1), 32), AssetController.Img_LevelBar_Full2, true, "WorkshopTroop", new Vector2(), -5));
					Draws.Add(FoilDraw.Texture(new Rect(525, 320, 60, 32), AssetController.Img_LevelBar_Empty234, true, "WorkshopTroop", new Vector2(53*(currentLevel+1), 0), -4));
					Draws.Add(FoilDraw.Label(new Rect(525, 320, 60, 32), "+" + troop.SpeedPerLevel, new Color(0f, 100/255f, 0f), true, "WorkshopTroop", new Vector2(53*(currentLevel+1), 0), -5,false,14));
				}
				string SpeedAmt = (troop.Speed + troop.SpeedPerLevel * currentLevel).ToString();
				Draws.Add(FoilDraw.Label(new Rect(530, 320, 60, 32), SpeedAmt, Color.white, true, "WorkshopTroop", new Vector2(), -6,true,14));
				Draws.Add(FoilDraw.Label(new Rect(530, 270, 200, 50), "Speed", new Color(0.28235295f, 0.18039216f, 0.19215687f), true, "WorkshopTroop", new Vector2(), -3, false, 20));
				if (currentLevel == 3)
					Draws.Add(FoilDraw.Texture(new Rect(530, 400, 210, 32), AssetController.Img_LevelBar_Max, true, "WorkshopTroop", new Vector2(), -3));
				else
				{
					Draws.Add(FoilDraw.Texture(new Rect(530, 400, 210, 32), AssetController.Img_LevelBar_BG, true, "WorkshopTroop", new Vector2(), -3));
					Draws.Add(FoilDraw.Texture(new Rect(530, 400, 5+55*(currentLevel+1), 32), AssetController.Img_LevelBar_Full2, true, "WorkshopTroop", new Vector2(), -5));
					Draws.Add(FoilDraw.Texture(new Rect(525, 400, 60, 32), AssetController.Img_LevelBar_Empty234, true, "WorkshopTroop", new Vector2(53*(currentLevel+1), 0), -4));
					Draws.Add(FoilDraw.Label(new Rect(525, 400, 60, 32), "+" + troop.DamagePerLevel, new Color(0f, 100/255f, 0f), true, "WorkshopTroop", new Vector2(53*(currentLevel+1), 0), -5,false,14));
				}
				string DamageAmt = (troop.Damage + troop.DamagePerLevel * currentLevel).ToString();
				Draws.Add(FoilDraw.Label(new Rect(530, 400, 60, 32), DamageAmt, Color.white, true, "WorkshopTroop", new Vector2(), -6,true,14));
				Draws.Add(FoilDraw.Label(new Rect(530, 350, 200, 50), "Damage", new Color(0.28235295f, 0.18039216f, 0.19215687f), true, "WorkshopTroop", new Vector2(), -3, false, 20));
				Draws.Add(FoilDraw.Label(new Rect(480, 460, 300, 50), troop.Description, Color.black, true, "WorkshopTroop", new Vector2(), -3, false, 18, AssetController.soupofjustice, true));
				// The portrait is scaled to 75 percent and offset by (512 - size) × 0.56 × 0.75,
				// so smaller images move right and down. A 512-wide portrait sits at x 140; a
				// 256-wide one sits at 140 + 107.52.
				Rect adjustedTroopPosition = new Rect(140+(512-troop.Portrait.width)*.56f*.75f,
				                                      230+(512-troop.Portrait.height)*.56f*.75f,
				                                      troop.Portrait.width*.75f,
				                                      troop.Portrait.height*.75f);
				Draws.Add(FoilDraw.Texture(adjustedTroopPosition, troop.Portrait, true, "WorkshopTroop", new Vector2(), -3));
				// Stars and the buy button appear only below level 3; level 3 gets the max badge
				// instead.
				if (currentLevel < 3)
				{
					Draws.Add(FoilDraw.Texture(new Vector2(260, 80), AssetController.Img_UnitLevel_StarBG, true, "WorkshopTroop", new Vector2(), -3));
					for(int i = 0; i < currentLevel; i++)
					{
						Draws.Add(FoilDraw.Texture(new Vector2(260, 80), AssetController.Img_UnitLevel_Star, true, "WorkshopTroop", new Vector2(48+54*i, 37), -4));
					}
					if(SaveContainer.BattleGems >= Cost)
					{
						AudioClip clip = AssetController._Collect_Troop_Generic;
						// The click raises the saved level by one and subtracts the Cost computed
						// when the page was drawn. It then self-assigns the state to redraw the
						// page with the new level and price.
						Draws.Add(FoilDraw.Button(new Rect(650, 550, 150, 100), AssetController.Btn_MainMenu_Base, ()=> 
						          {SaveContainer.SetFloatValue(TroopName, "level", SaveContainer.GetFloatValue(TroopName, "level", 0) + 1);
									 SaveContainer.BattleGems -= Cost;
									 currentMainMenuState = currentMainMenuState;}, false, "WorkshopTroop", new Vector2(), -3, true, clip));
					}
					else
					{
						// A grey button with an empty action when gems fall short. It changes only
						// on a redraw, so gems bought elsewhere show up after returning to this
						// page.
						Draws.Add(FoilDraw.Button(new Rect(650, 550, 150, 100), AssetController.Btn_MainMenu_Grey, ()=> {}, false, "WorkshopTroop", new Vector2(), -3, true, null));
					}
					Draws.Add(FoilDraw.Label(new Rect(630, 550, 150, 100), Cost.ToString(), Color.white, true, "WorkshopTroop", new Vector2(), -4, true, 28));
					Draws.Add(FoilDraw.Texture(new Rect(650, 550, 40, 40), AssetController.Img_BattleGem, true, "WorkshopTroop", new Vector2(100, 28), -4));
				}
				else
				{
					Draws.Add(FoilDraw.Texture(new Vector2(260, 144), AssetController.Img_UnitLevel_StarMAX, true, "WorkshopTroop", new Vector2(), -3));
				}
				break;
			}
		}
	}
	/// <summary>
	/// Uses the same layout and cost rule as the troop page, but its two bars show the active and
	/// passive values with their upgrade tags.
	/// </summary>
	void DrawWorkshopHero(string HeroName)
	{
		Draws.Add(FoilDraw.Button(new Rect(16,632,273,128), AssetController.Btn_MainMenu_Base, () => currentMainMenuState = MainMenuState.WorkshopLanding, true, "WorkshopHeader", new Vector2(), -1));
		Draws.Add(FoilDraw.Label(new Rect(16,632,273,128), "Back", Color.white, true, "WorkshopHeader", new Vector2(), -2, true, 20));
		Draws.Add(FoilDraw.Texture(new Rect(700, 20, 300, 100), AssetController.Img_Store_GemCountBG, false, "WorkshopHeader", new Vector2(), -1));
		Draws.Add(FoilDraw.Texture(new Rect(970, 10, 100, 100), AssetController.Img_BattleGem, true, "WorkshopHeader", new Vector2(-70,5), -2));
		Draws.Add(shopGemHeader = FoilDraw.Label(new Rect(780, 30, 50, 80), SaveContainer.BattleGems.ToString(), Color.white, false, "WorkshopHeader", new Vector2(), -2, true, 38, null, false, TextAnchor.MiddleCenter));
		if(showInAppGemShopButton)
			Draws.Add(InAppGemShopButton = FoilDraw.Button(new Rect(990,40,60,60), AssetController.Btn_BuyGems, 
		                                   () => {currentMainMenuState = MainMenuState.WorkshopGems;}, true, "WorkshopHeader", new Vector2(-50,25), -3));
		Draws.Add(FoilDraw.Texture(new Rect(200, 80, 624, 608), AssetController.Img_Store_BG, false, "WorkshopHeader", new Vector2(), -1));
		Draws.Add(FoilDraw.Label(new Rect(280, 80, 624, 160), ShopUnit, new Color(0.28235295f, 0.18039216f, 0.19215687f), false, "WorkshopLanding", new Vector2(), -3, false, 20));
		foreach(HeroData hero in HeroDataHub.HeroDataInfo)
		{
			if(hero.HeroName == HeroName)
			{
				int currentLevel = (int)SaveContainer.GetFloatValue(HeroName, "level", 0);
				int Cost = hero.BaseGemsToUpgrade + currentLevel * hero.ScalingGemsToUpgrade;
				
				Draws.Add(FoilDraw.Label(new Rect(530, 190, 200, 50), hero.ActiveName, new Color(0.28235295f, 0.18039216f, 0.19215687f), true, "WorkshopTroop", new Vector2(), -3, false, 20));
				Draws.Add(FoilDraw.Label(new Rect(480, 290, 300, 50), hero.ActiveExplanation, Color.black, true, "WorkshopTroop", new Vector2(), -3, false, 14, AssetController.soupofjustice, true));
				
				if (currentLevel == 3)
					Draws.Add(FoilDraw.Texture(new Rect(530, 240, 210, 32), AssetController.Img_LevelBar_Max, true, "WorkshopTroop", new Vector2(), -3));
				else
				{
					Draws.Add(FoilDraw.Texture(new Rect(530, 240, 210, 32), AssetController.Img_LevelBar_BG, true, "WorkshopTroop", new Vector2(), -3));
					Draws.Add(FoilDraw.Texture(new Rect(530, 240, 5+55*(currentLevel+1), 32), AssetController.Img_LevelBar_Full2, true, "WorkshopTroop", new Vector2(), -5));
					Draws.Add(FoilDraw.Texture(new Rect(525, 240, 60, 32), AssetController.Img_LevelBar_Empty234, true, "WorkshopTroop", new Vector2(53*(currentLevel+1), 0), -4));
					Draws.Add(FoilDraw.Label(new Rect(525, 240, 60, 32), "+" + hero.ActiveScalingValue, new Color(0f, 100/255f, 0f), true, "WorkshopTroop", new Vector2(53*(currentLevel+1), 0), -5,false,14));
				}
				// A base of 10 and scaling of 5 at level 2 give "20" followed by a space and the
				// tag.
				string activeAmt = (hero.ActiveBaseValue + hero.ActiveScalingValue * currentLevel) + " " + hero.ActiveUpgradeTag;
				Draws.Add(FoilDraw.Label(new Rect(530, 240, 60, 32), activeAmt, Color.white, true, "WorkshopTroop", new Vector2(), -6,true,14));
				
				Draws.Add(FoilDraw.Label(new Rect(530, 390, 200, 50), hero.PassiveName, new Color(0.28235295f, 0.18039216f, 0.19215687f), true, "WorkshopTroop", new Vector2(), -3, false, 20));
				Draws.Add(FoilDraw.Label(new Rect(480, 490, 300, 50), hero.PassiveExplanation, Color.black, true, "WorkshopTroop", new Vector2(), -3, false, 14, AssetController.soupofjustice, true));
				if (currentLevel == 3)
					Draws.Add(FoilDraw.Texture(new Rect(530, 440, 210, 32), AssetController.Img_LevelBar_Max, true, "WorkshopTroop", new Vector2(), -3));
				else
				{
					Draws.Add(FoilDraw.Texture(new Rect(530, 440, 210, 32), AssetController.Img_LevelBar_BG, true, "WorkshopTroop", new Vector2(), -3));
					Draws.Add(FoilDraw.Texture(new Rect(530, 440, 5+55*(currentLevel+1), 32), AssetController.Img_LevelBar_Full2, true, "WorkshopTroop", new Vector2(), -5));
					Draws.Add(FoilDraw.Texture(new Rect(525, 440, 60, 32), AssetController.Img_LevelBar_Empty234, true, "WorkshopTroop", new Vector2(53*(currentLevel+1), 0), -4));
					Draws.Add(FoilDraw.Label(new Rect(525, 440, 60, 32), "+" + hero.PassiveScalingValue, new Color(0f, 100/255f, 0f), true, "WorkshopTroop", new Vector2(53*(currentLevel+1), 0), -5,false,14));
				}
				string passiveAmt = (hero.PassiveBaseValue + hero.PassiveScalingValue * currentLevel) + " " + hero.PassiveUpgradeTag;
				Draws.Add(FoilDraw.Label(new Rect(530, 440, 60, 32), passiveAmt, Color.white, true, "WorkshopTroop", new Vector2(), -6,true,14));
				Rect adjustedHeroPosition = new Rect(140+(512-hero.Portrait.width)*.56f*.75f,
				                                      230+(512-hero.Portrait.height)*.56f*.75f,
				                                      hero.Portrait.width*.75f,
				                                      hero.Portrait.height*.75f);
				Draws.Add(FoilDraw.Texture(adjustedHeroPosition, hero.Portrait, true, "WorkshopTroop", new Vector2(), -3));
				if (currentLevel < 3)
				{
					Draws.Add(FoilDraw.Texture(new Vector2(260, 80), AssetController.Img_UnitLevel_StarBG, true, "WorkshopTroop", new Vector2(), -3));
					for(int i = 0; i < currentLevel; i++)
					{
						Draws.Add(FoilDraw.Texture(new Vector2(260, 80), AssetController.Img_UnitLevel_Star, true, "WorkshopTroop", new Vector2(48+54*i, 37), -4));
					}
					if(SaveContainer.BattleGems >= Cost)
					{
						AudioClip clip = AssetController._Collect_Troop_Generic;
						Draws.Add(FoilDraw.Button(new Rect(650, 550, 150, 100), AssetController.Btn_MainMenu_Base, ()=> 
						          {SaveContainer.SetFloatValue(HeroName, "level", SaveContainer.GetFloatValue(HeroName, "level", 0) + 1);
									 SaveContainer.BattleGems -= Cost;
									 currentMainMenuState = currentMainMenuState;}, false, "WorkshopTroop", new Vector2(), -3, true, clip));
					}
					else
					{
						Draws.Add(FoilDraw.Button(new Rect(650, 550, 150, 100), AssetController.Btn_MainMenu_Grey, ()=> {}, false, "WorkshopTroop", new Vector2(), -3, true, null));
					}
					Draws.Add(FoilDraw.Label(new Rect(630, 550, 150, 100), Cost.ToString(), Color.white, true, "WorkshopTroop", new Vector2(), -4, true, 28));
					Draws.Add(FoilDraw.Texture(new Rect(650, 550, 40, 40), AssetController.Img_BattleGem, true, "WorkshopTroop", new Vector2(100, 28), -4));
				}
				else
				{
					Draws.Add(FoilDraw.Texture(new Vector2(260, 144), AssetController.Img_UnitLevel_StarMAX, true, "WorkshopTroop", new Vector2(), -3));
				}
				break;
			}
		}
	}
	
	/// <summary>
	/// Starts a purchase. shopGems is stored first because the store callback reads it later.
	/// Buttons and FoilDraw squish stay off until Continue is pressed on the overlay.
	/// </summary>
	void DoSalesStuff(string id, int gemAmount)
	{
		shopGems = gemAmount;
		purchaseDone = false;
		FoilDraw.CanSquish = false;
		enableButtons = false;
		// Drawn before the purchase starts because it sets purchaseMessage to the waiting text.
		// The outcome written afterwards by SimulateSuccess, a store callback or the web branch
		// then replaces that text.
		DrawConfirmScreen();
		if (!Application.isWebPlayer)
		{
			if(!Debug.isDebugBuild)
			{
				// The purchase starts only when the store knows the id.
				if (Unibiller.GetPurchasableItemById(id) != null)
				{
					Unibiller.initiatePurchase(id);
				}
			}
			else
			{
				// Debug builds grant the pack at once without contacting the store.
				SimulateSuccess();
			}
		}
		else
		{
			purchaseMessage = "Purchasing is disabled\non web build";
			purchaseDone = true;
		}
	}
	
	/// <summary>
	/// Sets every hero's savecost back to 1, the default that SetActiveHero reads.
	/// </summary>
	void SaveMeReset()
	{
		foreach(HeroData hero in HeroDataHub.HeroDataInfo)
		{
			SaveContainer.SetFloatValue(hero.HeroName, "savecost", 1);	
		}
	}
	
	/// <summary>
	/// Modal overlay tagged VerifyBox at depths -110 to -113, above every other screen. shopText is
	/// kept so HandleDynamicDraws can show the current purchaseMessage.
	/// </summary>
	void DrawConfirmScreen()
	{
		purchaseMessage = "Waiting For Store...";
		Draws.Add(FoilDraw.Box(new Rect(0,0,SCREENWIDTH,SCREENHEIGHT), new Color(0f, 0f, 0f, 0.4f), "VerifyBox", -110));
		Draws.Add(FoilDraw.Texture(new Vector2(174.5f,237.5f), AssetController.Img_Pause_Box, false, "VerifyBox", new Vector2(), -111));
		Draws.Add(shopText = FoilDraw.Label(new Rect(442,224,216,128), purchaseMessage, Color.white, true, "VerifyBox", new Vector2(), -112,true,38));
		// Continue closes the overlay only once an outcome is known or while the biller is not
		// ready. It then re-enables the buttons and squish.
		Draws.Add(FoilDraw.Button(new Rect(392,384,286,128), AssetController.Btn_MainMenu_Base, 
		                          () => {if(purchaseDone || !billerInitialized){enableButtons = true;Draws = FoilDraw.ClearDraws(Draws, string.Empty, "VerifyBox");FoilDraw.CanSquish = true;}}, true, "VerifyBox", new Vector2(), -112, true, null, true, true, false));
		Draws.Add(FoilDraw.Label(new Rect(392,384,286,128), "Continue", Color.white, true, "VerifyBox", new Vector2(), -113,true,20));
	}
	#endregion
	#endregion
	
	/// <summary>
	/// Writes straight to SaveContainer, like the helpers below. Level 3 is the cap the workshop
	/// pages treat as maxed.
	/// </summary>
	public void UnlockAllHeroes()
	{
		foreach(HeroData hero in HeroDataHub.HeroDataInfo)
		{
			SaveContainer.SetBoolValue(hero.HeroName, "unlocked", true);
		}
	}
	public void UnlockAllTroopUpgrades()
	{
		foreach(TroopData troop in TroopDataHub.TroopDataInfo)
		{
			SaveContainer.SetFloatValue(troop.TroopName, "level", 3);
		}
	}
	public void UnlockAllHeroUpgrades()
	{
		foreach(HeroData hero in HeroDataHub.HeroDataInfo)
		{
			SaveContainer.SetFloatValue(hero.HeroName, "level", 3);
		}
	}
	/// <summary>
	/// Unlocks every hero, maxes every hero and troop upgrade, resets save costs and sets the gem
	/// balance to 1,000,000.
	/// </summary>
	public void UpgradeEveryoneButton()
	{
		UnlockAllHeroes();
		UnlockAllHeroUpgrades();
		UnlockAllTroopUpgrades();
		SaveMeReset();
		SaveContainer.BattleGems = 1000000;
	}
	/// <summary>
	/// Restores each hero's unlock state to its DefaultUnlocked value.
	/// </summary>
	public void ResetAllHeroLocks()
	{
		foreach(HeroData hero in HeroDataHub.HeroDataInfo)
		{
			if(hero.DefaultUnlocked) SaveContainer.SetBoolValue(hero.HeroName, "unlocked", true);
			else SaveContainer.SetBoolValue(hero.HeroName, "unlocked", false);
		}
	}
	/// <summary>
	/// Level 0 is the starting level, shown on the workshop pages as an empty star row and the
	/// first bar segment.
	/// </summary>
	public void ResetAllTroopUpgrades()
	{
		foreach(TroopData troop in TroopDataHub.TroopDataInfo)
		{
			SaveContainer.SetFloatValue(troop.TroopName, "level", 0);
		}
	}
	public void ResetAllHeroUpgrades()
	{
		foreach(HeroData hero in HeroDataHub.HeroDataInfo)
		{
			SaveContainer.SetFloatValue(hero.HeroName, "level", 0);
		}
	}
}
