using UnityEngine;

// The data of one troop type: what the workshop and MainGameController read of it.
public class TroopData : Object
{
	public string TroopName;
	public string Description;
	public GameObject GamePF;
	public Texture2D Portrait;
	public Texture2D ShopSelection;

	public float Health;
	public float HealthPerLevel;
	public float Damage;
	public float DamagePerLevel;
	public float Speed;
	public float SpeedPerLevel;
	public float AttacksPerSecond;

	public int BaseGemsToUpgrade;
	public int ScalingGemsToUpgrade;

	public bool CanSpawnRandomly;
	public int EarliestLevel;
	public int RarityChallenge;
	public bool SuperUnit;
}
