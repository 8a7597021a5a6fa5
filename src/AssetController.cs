/*
 * Holds every placeholder texture, sound clip and font as a public static field. Textures are
 * blank Texture2D objects of a fixed pixel size made by Art, while clips and fonts are built with
 * empty names. The static constructor then walks the public static fields by reflection and names
 * each object after its field. C# runs the field initializers before the static constructor's
 * body, so every field already holds its object when the loop reads it.
 */
using System.Reflection;
using UnityEngine;

// The textures, sounds and fonts that the screens use. The art and sound are blank placeholders, each named after
// its field and sized to where a screen reads its size.
public static class AssetController
{
	/// <summary>
	/// Panel and background textures; the two full-screen backgrounds are 1024x768.
	/// </summary>
	public static Texture2D MainMenu_BG = Art(1024, 768);
	public static Texture2D LoadingScreen_BattleRecruits = Art(300, 150);
	public static Texture2D Img_HeroPortrait_Background = Art(657, 610);
	public static Texture2D Img_HeroInfo_BG = Art(635, 328);
	public static Texture2D Img_LockedPortrait = Art(150, 150);
	public static Texture2D Img_LockedChains = Art(667, 328);
	public static Texture2D Img_GreyAbilityBox = Art(390, 260);
	public static Texture2D Img_BlurryBG = Art(1024, 768);
	public static Texture2D Img_Port_NekRow = Art(256, 256);
	public static Texture2D Img_Port_Cherry = Art(256, 256);
	public static Texture2D Img_Port_RockGolem = Art(256, 256);
	public static Texture2D Img_Credits = Art(300, 140);
	public static Texture2D Img_Audio = Art(246, 80);
	public static Texture2D Img_MeldaRo_Logo = Art(160, 80);
	public static Texture2D Img_AudioVolume_BG = Art(216, 64);
	public static Texture2D Img_AudioVolume_Color = Art(216, 64);
	public static Texture2D Btn_AudioVolume_Knob = Art(32, 64);
	public static Texture2D Img_BattleGem = Art(90, 90);
	public static Texture2D Img_Store_BG = Art(624, 608);
	public static Texture2D Img_Store_GemCountBG = Art(300, 100);
	public static Texture2D Img_LevelBar_BG = Art(210, 32);
	public static Texture2D Img_LevelBar_Full2 = Art(210, 32);
	public static Texture2D Img_LevelBar_Empty234 = Art(60, 32);
	public static Texture2D Img_LevelBar_Max = Art(210, 32);
	public static Texture2D Img_UnitLevel_Star = Art(48, 48);
	public static Texture2D Img_UnitLevel_StarBG = Art(256, 128);
	public static Texture2D Img_UnitLevel_StarMAX = Art(256, 64);
	public static Texture2D Img_Pause_Box = Art(675, 293);
	public static Texture2D Img_Stats_BG_Box = Art(824, 412);
	public static Texture2D Img_Stats_BlueBox = Art(680, 35);
	public static Texture2D Troop_Intro_Box = Art(540, 360);
	public static Texture2D Troop_Intro_Unlocked = Art(256, 64);
	public static Texture2D Finger = Art(128, 128);

	/// <summary>
	/// Button textures, including the plain, grey and pressed variants that screens switch between.
	/// </summary>
	public static Texture2D Btn_MainMenu_Base = Art(273, 128);
	public static Texture2D Btn_MainMenu_Grey = Art(273, 128);
	public static Texture2D Btn_MainMenu_Green = Art(273, 128);
	public static Texture2D Btn_BuyGems = Art(80, 80);
	public static Texture2D Btn_ArrowLeft = Art(100, 100);
	public static Texture2D Btn_ArrowLeft_Grey = Art(100, 100);
	public static Texture2D Btn_ArrowRight = Art(100, 100);
	public static Texture2D Btn_ArrowRight_Grey = Art(100, 100);
	public static Texture2D Btn_Active_Generic = Art(80, 80);
	public static Texture2D Btn_Passive_Generic = Art(80, 80);
	public static Texture2D Btn_X = Art(48, 48);
	public static Texture2D Btn_BunchaGems_Blank = Art(200, 200);
	public static Texture2D Btn_WholottaGems_Blank = Art(200, 200);
	public static Texture2D Btn_BucketaGems_Blank = Art(200, 200);
	public static Texture2D Btn_BoxaGems_Blank = Art(200, 200);
	public static Texture2D Btn_TruckloadaGems_Blank = Art(200, 200);
	public static Texture2D Btn_SaveMeReset = Art(200, 200);
	public static Texture2D Btn_Attack = Art(128, 128);
	public static Texture2D Btn_Attack_Grey = Art(128, 128);
	public static Texture2D Btn_Pause = Art(94, 94);
	public static Texture2D Btn_Quit_Circle = Art(128, 128);
	public static Texture2D Btn_Resume_Circle = Art(128, 128);
	public static Texture2D Btn_SaveMe_Yellow = Art(273, 88);
	public static Texture2D Btn_DDpad_Up = Art(100, 100);
	public static Texture2D Btn_DDpad_Down = Art(100, 100);
	public static Texture2D Btn_DDpad_Left = Art(100, 100);
	public static Texture2D Btn_DDpad_Right = Art(100, 100);
	public static Texture2D Btn_DDpad_Up_Press = Art(100, 100);
	public static Texture2D Btn_DDpad_Down_Press = Art(100, 100);
	public static Texture2D Btn_DDpad_Left_Press = Art(100, 100);
	public static Texture2D Btn_DDpad_Right_Press = Art(100, 100);

	/// <summary>
	/// The clips start with empty names and take their field names in the static constructor.
	/// </summary>
	public static AudioClip MENU = new AudioClip(string.Empty);
	public static AudioClip Menu_Mellow_Loop1 = new AudioClip(string.Empty);
	public static AudioClip Filo_Boss_Level = new AudioClip(string.Empty);
	public static AudioClip Filo_Win_Song = new AudioClip(string.Empty);
	public static AudioClip _Menu_ButtonClick = new AudioClip(string.Empty);
	public static AudioClip _Collect_Troop_Generic = new AudioClip(string.Empty);

	/// <summary>
	/// The fonts are named the same way as the clips.
	/// </summary>
	public static Font THWACK = new Font(string.Empty);
	public static Font soupofjustice = new Font(string.Empty);

	/// <summary>
	/// Runs once, before the class is first used. Each public static field must hold a UnityEngine
	/// Object, or the cast in the loop throws.
	/// </summary>
	static AssetController()
	{
		// Only public static fields are returned, so the private Art method and anything private
		// are left alone.
		foreach (FieldInfo field in typeof(AssetController).GetFields(BindingFlags.Public | BindingFlags.Static))
		{
			((Object)field.GetValue(null)).name = field.Name;
		}
	}

	/// <summary>
	/// Makes a blank texture of the given size in pixels; its name is set later by the static
	/// constructor.
	/// </summary>
	private static Texture2D Art(int width, int height)
	{
		return new Texture2D(width, height);
	}
}
