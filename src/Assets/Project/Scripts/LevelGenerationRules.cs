/*
 * Holds the generation rules for each map style and turns a level number into a LevelNodeInfo that
 * says how many towers of each kind to place, at what strength, plus decoration and obstacle
 * counts. GenerateInformation is the main path: it seeds one castle, replays the rotation stacks
 * about levelNum/PerRotation times, adding towers up to the Max fields with strengths drawn from
 * TowerStrengthThresholds. It then raises Fancy to MinEmptyFloorCount, writes the troop spawn
 * period to MainGameController.Controller.eggDelay and moves a level-dependent share of archers
 * into cannons. The Enforce methods overwrite the rule fields in place, so serialized values can
 * change after a generation call.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class LevelGenerationRules {
    public LevelNode OpenStyleMapRules;
    public LevelNode SimpleMapRules;
    public LevelNode StrongholdMapRules;
    public LevelNode ProngMapRules;
    public LevelNode DonutMapRules;
}

[System.Serializable]
public class LevelNode {
    /// <summary>
    /// Entries are reused in order, wrapping with iRotation % Rotations.Count.
    /// </summary>
    public List<ListOfLists> Rotations;                         // stack of info to duplicate every 'perRotation' levels, modified by the rules in the remainder of this class
    public float PerRotation = 2.0f;                            // duplicate the rotation stack of info every X levels 
    /// <summary>
    /// Ceiling used only by AddBuilding_RotationDifficultyScaling when raising tower strengths.
    /// </summary>
    public int MaxStrength = 4; 

    public int MaxFancy = 1;
    public int MaxCastles = 1;
    public int MaxArchers = 1;
    public int MaxCannons = 1;
    public int MaxSmallObstacles = 1;
    public int MaxLargeObstacles = 1;
    /// <summary>
    /// Applied to Fancy after the rotation loop, so it wins even when it is above MaxFancy.
    /// </summary>
    public int MinEmptyFloorCount = 1;

    public float CurrentTroopSpawnPeriod = 4.0f;
    public float MinTroopSpawnPeriod = 4.0f;
    public float MaxTroopSpawnPeriod = 4.0f;
    /// <summary>
    /// Added once per level after level 1, e.g. Current 4 and 0.5 per level give 5 at level 3
    /// before clamping to the min/max range.
    /// </summary>
    public float TroopSpawnPeriodIncreasePerLevel;

    public bool EnableArcherToCannonConversion = true;
    public int LevelToBeginArcherToCannonConversion = 200;
    public int LevelToEndArcherToCannonConversion = 400;

    /// <summary>
    /// Ascending level numbers; index i is the strength used once the level reaches entry i, e.g.
    /// [1,10,20] gives strength 1 for levels 10 to 19.
    /// </summary>
    public List<int> TowerStrengthThresholds;

    public int InitEmptyFloorCountMin;
    public int InitEmptyFloorCountMax = 10;
    public int InitEmptyFloorMinLevelThreshold = 1;
    public int InitEmptyFloorMaxLevelThreshold = 100;

    /// <summary>
    /// The minimum is corrected first so the max comparison and the final clamp use the repaired
    /// lower bound.
    /// </summary>
    public void EnforceValidTroopSpawnPeriod () {
        if (MinTroopSpawnPeriod < 0.1f)
            MinTroopSpawnPeriod = 0.1f;
        if (MaxTroopSpawnPeriod < MinTroopSpawnPeriod)
            MaxTroopSpawnPeriod = MinTroopSpawnPeriod;
        CurrentTroopSpawnPeriod = Mathf.Clamp(CurrentTroopSpawnPeriod, MinTroopSpawnPeriod, MaxTroopSpawnPeriod);
    }

    public void SetTroopSpawnPeriod (int levelNum) {
        float delay = CurrentTroopSpawnPeriod + (levelNum - 1) * TroopSpawnPeriodIncreasePerLevel;
        delay = Mathf.Clamp(delay, MinTroopSpawnPeriod, MaxTroopSpawnPeriod);
        // Generating level information also sets the live spawn delay on the global controller as
        // a side effect.
        MainGameController.Controller.eggDelay = delay;
    }

    /// <summary>
    /// Keeps begin at least 1 and end not before begin, so the ratio's denominator is always at
    /// least 1.
    /// </summary>
    public void EnforceValidArcherToCannonConversion () {
        if (LevelToBeginArcherToCannonConversion <= 0)
            LevelToBeginArcherToCannonConversion = 1;
        if (LevelToEndArcherToCannonConversion < LevelToBeginArcherToCannonConversion)
            LevelToEndArcherToCannonConversion = LevelToBeginArcherToCannonConversion;
    }

    public float ArcherToCannonConversionRatio (int levelNum) {
        // between 0 and 1
        if (levelNum < LevelToBeginArcherToCannonConversion)
            return 0;
        if (levelNum > LevelToEndArcherToCannonConversion)
            return 1;
        // Linear ramp that counts both ends, e.g. begin 200 and end 400 give 1/201 at level 200
        // and 201/201 = 1 at level 400.
        return ((float)levelNum - (float)LevelToBeginArcherToCannonConversion + 1f) / (LevelToEndArcherToCannonConversion - LevelToBeginArcherToCannonConversion + 1);
    }

    public void ConvertArchersToCannons (int levelNum, LevelNodeInfo levelInfo) {
        int archerCount = levelInfo.ArchersAndStrength.Count;
        int cannonCount = levelInfo.CannonsAndStrength.Count;

        float conversionRatio = ArcherToCannonConversionRatio(levelNum);
        // Example: 5 archers, 2 cannons, ratio 0.4 gives goals of 3 archers and 4 cannons, so two
        // towers move.
        int goalArcherCount = Mathf.RoundToInt((1f - conversionRatio)* archerCount);
        int goalCannonCount = Mathf.RoundToInt(cannonCount + conversionRatio * archerCount);

        // Moves towers from the end of the archer list, keeping their strengths; it runs at most
        // the original archer count and stops as soon as both counts match their goals.
        for (int i = 0, count = archerCount; i < count; i++) {
            int currentArcherCount = levelInfo.ArchersAndStrength.Count;
            int currentCannonCount = levelInfo.CannonsAndStrength.Count;
            bool finishedConverting = currentArcherCount == goalArcherCount && currentCannonCount == goalCannonCount;
            if (finishedConverting) break;
            int strength = levelInfo.ArchersAndStrength[currentArcherCount - 1];
            levelInfo.ArchersAndStrength.RemoveAt(currentArcherCount - 1);
            levelInfo.CannonsAndStrength.Add(strength);
        }
    }

    /// <summary>
    /// The running max makes the list non-decreasing, e.g. [0,5,3] becomes [1,5,5].
    /// </summary>
    public void EnforceValidTowerStrengthThresholds () {
        // make sure first element is 1
        if (TowerStrengthThresholds.Count <= 0) return;
        if (TowerStrengthThresholds[0] <= 0)
            TowerStrengthThresholds[0] = 1;

        // make sure all elements are greater
        for (int i = 0; i + 1 < TowerStrengthThresholds.Count; i++)
            TowerStrengthThresholds[i + 1] = Mathf.Max(TowerStrengthThresholds[i], TowerStrengthThresholds[i + 1]);
    }

    /// <summary>
    /// Returns the bracket index for the level, e.g. with [1,10,20] level 25 gives 2, level 15
    /// gives 1, and a level below the first entry falls through to 0.
    /// </summary>
    public int CurrentTowerStrengthThreshold (int levelNum) {
        // make sure the passed in number is valid
        if (TowerStrengthThresholds.Count <= 0) return 0;

        // if we are at the maximum return the length - 1
        if (levelNum >= TowerStrengthThresholds[TowerStrengthThresholds.Count - 1])
            return TowerStrengthThresholds.Count - 1;

        for (int i = 0; i + 1 < TowerStrengthThresholds.Count; i++) {
            bool isGreaterThanThreshold = levelNum >= TowerStrengthThresholds[i];
            bool isLessThanNextThreshold = levelNum < TowerStrengthThresholds[i + 1];
            if (isGreaterThanThreshold && isLessThanNextThreshold)
                return i;
        }

        // should not be reached but returning default just in case
        return 0;
    }

    /// <summary>
    /// Rolls a chance to use the next strength up, proportional to progress through the current
    /// bracket: [1,10,20] at level 15 is index 1, 5 of 10 levels in, so a 50% chance of strength 2.
    /// </summary>
    public int SelectTowerStrength (int levelNum) {
        int thresholdIndex = CurrentTowerStrengthThreshold(levelNum);
        if (TowerStrengthThresholds.Count <= 0) return 0;

        // if we are at the max, just return max strength - can only roll dice on next level
        if (thresholdIndex >= (TowerStrengthThresholds.Count - 1))
            return thresholdIndex;

        int currentThreshold = TowerStrengthThresholds[thresholdIndex];
        int nextThreshold = TowerStrengthThresholds[thresholdIndex + 1];
        int difference = nextThreshold - currentThreshold;
        int numOver = levelNum - currentThreshold;
        float percentageTowardNextLevel = (float)numOver / (float)difference;
        float diceRoll = Random.Range(0.0f, 1.0f);
        if (diceRoll < percentageTowardNextLevel) return (thresholdIndex + 1);

        return thresholdIndex;
    }

    /// <summary>
    /// Chooses the tower list and its cap by type; the strength is rolled before the cap check, so
    /// when the list is full the roll is discarded.
    /// </summary>
    public void AddBuilding_ThresholdDifficultyScaling (int levelNum, LevelNodeInfo levelInfo, BuildingType buildingTypeToPlace) {
        List<int> buildingList = null;
        int buildingMaximum = 0;
        if (buildingTypeToPlace == BuildingType.Archer) {
            buildingList = levelInfo.ArchersAndStrength;
            buildingMaximum = MaxArchers;
        } else if (buildingTypeToPlace == BuildingType.Cannon) {
            buildingList = levelInfo.CannonsAndStrength;
            buildingMaximum = MaxCannons;
        } else if (buildingTypeToPlace == BuildingType.Castle) {
            buildingList = levelInfo.CastlesAndStrength;
            buildingMaximum = MaxCastles;
        }

        int buildingStrength = SelectTowerStrength(levelNum);
        if (buildingList.Count < buildingMaximum)
            buildingList.Add(buildingStrength);
    }

    /// <summary>
    /// Alternative scaling that GenerateInformation does not call: add zero-strength towers up to
    /// the cap, then strengthen the first weakest tower below MaxStrength and its next neighbour.
    /// </summary>
    public void AddBuilding_RotationDifficultyScaling (int levelNum, LevelNodeInfo levelInfo, BuildingType buildingTypeToPlace) {
        List<int> buildingList = null;
        int buildingMaximum = 0;
        if (buildingTypeToPlace == BuildingType.Archer) {
            buildingList = levelInfo.ArchersAndStrength;
            buildingMaximum = MaxArchers;
        } else if (buildingTypeToPlace == BuildingType.Cannon) {
            buildingList = levelInfo.CannonsAndStrength;
            buildingMaximum = MaxCannons;
        } else if (buildingTypeToPlace == BuildingType.Castle) {
            buildingList = levelInfo.CastlesAndStrength;
            buildingMaximum = MaxCastles;
        }

        if (buildingList.Count < buildingMaximum)
            buildingList.Add(0);
        else {
            int lowestValue = MaxStrength;
            int lowestIndex = 0;
            for (int i = 0; i < buildingList.Count; i++) {
                if (buildingList[i] < lowestValue) {
                    lowestValue = buildingList[i];
                    lowestIndex = i;
                }
            }
            if (lowestValue < MaxStrength) {
                // Example: [2,1,1] with MaxStrength 4 picks index 1 and becomes [2,2,2].
                buildingList[lowestIndex] += 1;
                if (lowestIndex < (buildingList.Count - 1))
                    buildingList[lowestIndex + 1] += 1;
            }
        }
    }

    /// <summary>
    /// Fills every count at its maximum with strength 0; levelNum is not read.
    /// </summary>
    public LevelNodeInfo GenerateInformation_NoDifficultyScaling (int levelNum) {
        LevelNodeInfo information = new LevelNodeInfo();
        information.Fancy = MaxFancy;
        information.SmallObstacles = MaxSmallObstacles;
        information.LargeObstacles = MaxLargeObstacles;
        for (int i = 0; i < MaxArchers; i++)
            information.ArchersAndStrength.Add(0);
        for (int i = 0; i < MaxCannons; i++)
            information.CannonsAndStrength.Add(0);
        for (int i = 0; i < MaxCastles; i++)
            information.CastlesAndStrength.Add(0);
        return information;
    }

    public LevelNodeInfo GenerateInformation (int levelNum) {
        LevelNodeInfo information = new LevelNodeInfo();
        
        // always add at least one castle
        information.CastlesAndStrength.Add(SelectTowerStrength(levelNum));
        EnforceValidTowerStrengthThresholds();

        // levelNum/PerRotation is a float, so level 5 with PerRotation 2 runs passes 0, 1 and 2
        // (while iRotation < 2.5).
        for (int iRotation = 0; iRotation < levelNum/PerRotation; iRotation++) {
            int rotationIndex = iRotation % (Rotations.Count);
            foreach (LevelAdditionValues value in Rotations[rotationIndex].Values) {
                switch (value) {
                    case LevelAdditionValues.Archer: AddBuilding_ThresholdDifficultyScaling(levelNum, information, BuildingType.Archer); break;
                    case LevelAdditionValues.Cannon: AddBuilding_ThresholdDifficultyScaling(levelNum, information, BuildingType.Cannon); break;
                    case LevelAdditionValues.Castle: AddBuilding_ThresholdDifficultyScaling(levelNum, information, BuildingType.Castle); break;
                    // Fancy and obstacle counts start at 0 and grow by one per matching entry
                    // until their caps.
                    case LevelAdditionValues.Fancy: if (information.Fancy < MaxFancy) information.Fancy += 1; break;
                    case LevelAdditionValues.SmallObstacle: if (information.SmallObstacles < MaxSmallObstacles) information.SmallObstacles += 1; break;
                    case LevelAdditionValues.LargeObstacle: if (information.LargeObstacles < MaxLargeObstacles) information.LargeObstacles += 1; break;
                    default: break;
                }
            }
        }

        if (information.Fancy < MinEmptyFloorCount)
            information.Fancy = MinEmptyFloorCount;

        EnforceValidTroopSpawnPeriod();
        SetTroopSpawnPeriod(levelNum);

        EnforceValidArcherToCannonConversion();
        // Runs after all towers are placed, so the conversion acts on the final archer list.
        if (EnableArcherToCannonConversion)
            ConvertArchersToCannons(levelNum, information);

        return information;
    }
}

/// <summary>
/// Each list entry is one tower and its value is that tower's strength; tower counts are the list
/// lengths.
/// </summary>
public class LevelNodeInfo {
    public int Fancy;
    public int SmallObstacles;
    public int LargeObstacles;
    public List<int> CastlesAndStrength = new List<int>();
    public List<int> ArchersAndStrength = new List<int>();
    public List<int> CannonsAndStrength = new List<int>();
}

[System.Serializable]
public class ListOfLists {
    /// <summary>
    /// Additions applied in this order during one rotation pass.
    /// </summary>
    public List<LevelAdditionValues> Values;
}
