/*
 * Carries one hero's fields with no behaviour of its own. It derives from UnityEngine.Object, so
 * it has a name, which GameStart.Hero sets from HeroName while also filling the prefabs, costs and
 * art.
 */
using UnityEngine;

// The data of one hero: what the menu, the workshop and the game read of it.
public class HeroData : Object
{
	public string HeroName;
	public string HeroType;
	public int Health;
	public bool DefaultUnlocked;
	public int GemCost;
	public int BaseGemsToUpgrade;
	public int ScalingGemsToUpgrade;

	public string ActiveName;
	public string ActiveExplanation;
	public string ActiveNote;
	public string ActiveUpgradeTag;
	public float ActiveBaseValue;
	public float ActiveScalingValue;

	public string PassiveName;
	public string PassiveExplanation;
	public string PassiveNote;
	public string PassiveUpgradeTag;
	public float PassiveBaseValue;
	public float PassiveScalingValue;

	public GameObject GamePF;
	public GameObject MainScreenModelPF;

	public Texture2D MainScreenPortrait;
	public Texture2D MainScreenActiveImage;
	public Texture2D MainScreenPassiveImage;
	public Texture2D MainGamePortrait;
	public Texture2D MainGameActiveEnabled;
	public Texture2D MainGameActiveDisabled;
	public Texture2D Portrait;
	public Texture2D ShopSelection;
}
