using UnityEngine;

public class GameVersionController : MonoBehaviour {
    public GameVersion gameVersion;
    public GameObject mainMenuObject;
    
    private MainMenuController mainMenuRef;
    
    // in game version, we often need access to this, so we store this variable globally for easy access in any class.
    public static GameVersion globalGameVersion;
    
    public static int globalMaxDemoLevel = 20; 
    public int maxDemoLevel = 20;
    
    void Start() {
        SetupGlobalsBasedOnInspectorVars();
        CacheMainMenuRef();
        LogErrorIfRequiredObjectsMissing();
        SetupBuildBasedOnVersion();
    }

    private void SetupGlobalsBasedOnInspectorVars() {
        globalGameVersion = gameVersion;
        globalMaxDemoLevel = maxDemoLevel;
    }

    private void CacheMainMenuRef() {
        if (mainMenuObject == null) return;
        mainMenuRef = mainMenuObject.GetComponent<MainMenuController>();
    }

    private void LogErrorIfRequiredObjectsMissing() {
        if (mainMenuRef == null)
            Debug.LogError("GameVersionController is missing link to MainMenuController. Do not use the build until you have resolved this.");
    }

    private void SetupDemoVersionBuild() {
        if (mainMenuRef == null) return;
        mainMenuRef.ResetAllHeroLocks();
        mainMenuRef.SetInAppGemShopButtonEnabledState(false);
        mainMenuRef.RedrawMenu();
    }

    private void SetupFullVersionBuild() {
        if (mainMenuRef == null) return;
        mainMenuRef.UnlockAllHeroes();
        mainMenuRef.SetInAppGemShopButtonEnabledState(true);
        mainMenuRef.RedrawMenu();
    }

    private void SetupBuildBasedOnVersion() {
        if (gameVersion == GameVersion.Demo) {
            SetupDemoVersionBuild();
        } else if (gameVersion == GameVersion.FullVersion) {
            SetupFullVersionBuild();
        } else { 
            // default to treating as demo version if things aren't properly setup
            SetupDemoVersionBuild();
        }
    }

    // called by other classes to check if the current level has gone past the demo limit
    public static bool IsLevelPastDemoLevelLimit() {
        int currentLevel = Mathf.FloorToInt(SaveContainer.PlayLevel);
        return currentLevel > globalMaxDemoLevel;
    }

    // if we are using the demo version, make sure we are not past the max demo level
    public static void EnforceDemoLevelLimitIfApplicable() {
        if (globalGameVersion != GameVersion.Demo) return;
        if (IsLevelPastDemoLevelLimit())
            SaveContainer.PlayLevel = globalMaxDemoLevel;
    }
}
