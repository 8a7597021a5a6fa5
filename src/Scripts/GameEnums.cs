// The game's enums.

public enum MainMenuState { NotInMenu, MainScreen, Settings, WorkshopLanding, WorkshopHero, WorkshopTroop, WorkshopGems }

/// <summary>
/// NotInGame comes first, so a MainGameState left at its default reads as not in a game.
/// </summary>
public enum MainGameState { NotInGame, Idle, LevelIntro, TroopIntro, TutorialPause, InMotion, Paused, SaveMeIntro, DefeatPan, VictoryPan, VictoryScreen }

public enum TutorialState { NONE, INITIAL, MOVING, COLLECTING1, COLLECTING2, ATTACK, ABILITY, COMPLETETHIS }

public enum NodeType { NotSet, Empty, Lobby, PlayerSpace, Defensive, Castle, Gap }

public enum Towers { None, OneArrow, OneCannon }

public enum LevelType { Open }

// Demo comes first, so that a version left unset is the demo
public enum GameVersion { Demo, FullVersion }

public enum BuildingType { Archer, Cannon, Castle }

public enum LevelAdditionValues { Fancy, Archer, Cannon, Castle, SmallObstacle, LargeObstacle }

public enum PlacementDimensions { Tile1x1, Tile2x2 }

public enum DPadButtonType { Up, Down, Left, Right }

/// <summary>
/// TroopScript starts each troop at NotCollected. PickUp moves it to InLine, SendOut to Attacking,
/// and an empty path to Hitting, while Scatter returns it to NotCollected.
/// </summary>
public enum TroopState { NotCollected, InLine, Attacking, Hitting }

public enum ParticleType { MinionSpawn, MinionDeath }

/// <summary>
/// GraphicItem.OnGUI draws by this type, and its Update handles input only for Button and
/// Draggable.
/// </summary>
public enum GraphicItemType { Texture2D, Label, Button, Slider, Box, Draggable }

/// <summary>
/// GraphicItem uses AABB unless a field sets otherwise.
/// </summary>
public enum ButtonDetectionType { AABB, Opacity }

public enum ButtonEvent { Pressed, Released }
