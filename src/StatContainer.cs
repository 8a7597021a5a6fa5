/*
 * Counts game events twice, once in levelCounts for the level being played and once in
 * SaveContainer's "stats" section for all play. Each Add call raises both counts. NewLevel clears
 * only the level counts, and the overall ones persist through SaveContainer.
 */
using System.Collections.Generic;
using UnityEngine;

// The counts that the victory screen shows: this level's, and the overall ones that SaveContainer keeps.
public static class StatContainer
{
	/// <summary>
	/// Keys are the lowercase stat names. A stat that is missing counts as 0.
	/// </summary>
	private static Dictionary<string, float> levelCounts = new Dictionary<string, float>();

	private static float Level(string stat)
	{
		float count;
		// If the key is absent, TryGetValue leaves count at 0.
		levelCounts.TryGetValue(stat, out count);
		return count;
	}

	private static float Overall(string stat)
	{
		return SaveContainer.GetFloatValue("stats", stat, 0);
	}

	private static void Add(string stat, float amount)
	{
		// The saved total is read and written back on every call. For example, an overall count of
		// 10 followed by AddSwipe stores 11.
		levelCounts[stat] = Level(stat) + amount;
		SaveContainer.SetFloatValue("stats", stat, Overall(stat) + amount);
	}

	public static float levelSwipes { get { return Level("swipes"); } }
	public static float levelTroopsCollected { get { return Level("troopscollected"); } }
	public static float levelLongestChain { get { return Level("longestchain"); } }
	public static float levelTroopsMissed { get { return Level("troopsmissed"); } }
	public static float levelBuildingsDestroyed { get { return Level("buildingsdestroyed"); } }
	public static float levelAbilitiesUsed { get { return Level("abilitiesused"); } }
	public static float levelSaveMesUsed { get { return Level("savemesused"); } }
	public static float levelTroopsFallen { get { return Level("troopsfallen"); } }

	public static float Swipes { get { return Overall("swipes"); } }
	public static float TroopsCollected { get { return Overall("troopscollected"); } }
	public static float LongestChain { get { return Overall("longestchain"); } }
	public static float TroopsMissed { get { return Overall("troopsmissed"); } }
	public static float BuildingsDestroyed { get { return Overall("buildingsdestroyed"); } }
	public static float AbilitiesUsed { get { return Overall("abilitiesused"); } }
	public static float SaveMesUsed { get { return Overall("savemesused"); } }
	public static float TroopsFallen { get { return Overall("troopsfallen"); } }

	public static void AddSwipe() { Add("swipes", 1); }
	public static void AddTroopsCollected() { Add("troopscollected", 1); }
	public static void AddTroopsMissed() { Add("troopsmissed", 1); }
	public static void AddBuildingsDestroyed() { Add("buildingsdestroyed", 1); }
	public static void AddBuildingsDamage(float amount) { Add("buildingsdamage", amount); }
	public static void AddAbilitiesUsed() { Add("abilitiesused", 1); }
	public static void AddSaveMesUsed() { Add("savemesused", 1); }
	public static void AddTroopsFallen() { Add("troopsfallen", 1); }

	/// <summary>
	/// This stat keeps the highest value instead of a sum. For example, chains of 5 and then 3
	/// leave both counts at 5.
	/// </summary>
	public static void AddLongestChain(int chain)
	{
		levelCounts["longestchain"] = Mathf.Max(levelLongestChain, chain);
		SaveContainer.SetFloatValue("stats", "longestchain", Mathf.Max(LongestChain, chain));
	}

	// a new level starts its counts from nothing
	public static void NewLevel()
	{
		levelCounts.Clear();
	}

	// the overall counts are kept in SaveContainer as they change; this writes them out
	public static void Save()
	{
		PlayerPrefs.Save();
	}
}
