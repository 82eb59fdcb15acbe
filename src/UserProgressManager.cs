/*
 * A singleton that owns one BaseProgressManager and one CloneProgressManager, both created in
 * Awake. It answers progress queries by looping over the unit and base-equipment lists from the
 * settings classes. Upgrades and card changes go to CloneProgressManager and are then announced
 * through GlobalCallbacksManager. A coroutine adds 90 seconds to stored play time after every 90
 * real-time seconds for as long as the object lives.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Manages the player's progress in the form of bases and clone units.
/// </summary>
public class UserProgressManager : Singleton<UserProgressManager>
{
    private CloneProgressManager cloneProgress;
    private BaseProgressManager baseProgress;
    /// <summary>
    /// Assigned when the tracking coroutine first runs; getTimePlayed reads it.
    /// </summary>
    private PersistedValue timePlayed;

    private void Awake()
    {
        baseProgress = new BaseProgressManager();
        cloneProgress = new CloneProgressManager();
        // StartCoroutine runs the routine up to its first yield at once, so timePlayed is assigned
        // during Awake.
        StartCoroutine(timePlayedTrackingRoutine());
    }

    private void Start()
    {
        // checkBaseMaxed reaches back through this singleton's getBaseProgress, so it must run
        // after Awake has assigned baseProgress.
        baseProgress.checkBaseMaxed();
    }

    public int TutorialStage
    {
        get
        {
            // Each access builds a fresh PersistedValue and reads the stored stage.
            return new PersistedValue(PersistedKey.TUTORIAL_STAGE, 0).getValue();
        }
        set
        {
            Debug.Log("Updating tutorial stage to: " + value);
            new PersistedValue(PersistedKey.TUTORIAL_STAGE, 0).setValue(value);
            // The tutorial is told to refresh after every write, even when the stage is unchanged.
            TutorialManager.Instance.UpdateStage();
        }

    }

    public int getStarsAchievedCount()
    {
        return LevelsProgressManager.getAllStarsAchieved();
    }

    public bool hasUpgradedUnitsMoreThan(int moreThan)
    {
        int count = 0;
        List<Unit> units = UnitsSettings.getSettings().getUnits();
        for (int i = 0; i < units.Count; i++)
        {
            // Only units above level 1 count, so units that are merely unlocked are skipped; for
            // example, moreThan 2 needs three upgraded units, and the loop stops at the third.
            if (getUnitLevel(units[i].unit.UnitId) > 1)
            {
                count++;
                if (count > moreThan)
                {
                    return true;
                }

            }
        }

        return false;
    }

    public bool IsMissionCompleted(LevelsProgressManager.MissionIndex index)
    {
        return LevelsProgressManager.getStarsAchieved((int)index) > 0;
    }

    public int LatestCompletedMission {

        get
        {
            // Scans from the last level down and returns the list index i, not the build index, of
            // the latest completed level. It returns 0 when none is completed, which is the same
            // as when only the first is.
            int levelCount = LevelsSettings.getSettings().getLevels().Count;

            for(int i = levelCount - 1; i >= 0; i--)
            {
                if (LevelsProgressManager.getStarsAchieved(LevelsSettings.getSettings().getLevels()[i].level.buildIndex) > 0)
                {
                    return i;
                }
            }

            return 0;
        }
    }

    public bool isAnyUnitUnlocked()
    {
        foreach (Unit unit in UnitsSettings.getSettings().getUnits())
        {
            // Unit 1 is skipped because it starts at level 1 by default.
            if (unit.unit.UnitId != 1 && getUnitLevel(unit.unit.UnitId) > 0)
            {
                return true;
            }
        }
        return false;
    }

    public int getMaxUnitLevel()
    {
        int maxLvl = 0;
        foreach (Unit unit in UnitsSettings.getSettings().getUnits())
        {
            int lvl = getUnitLevel(unit.unit.UnitId);
            if (lvl > maxLvl)
            {
                maxLvl = lvl;
            }
        }
        return maxLvl;
    }

    public int getUnitLevel(int unitId)
    {
        return cloneProgress.getUnitLevel(unitId);
    }

    public bool isUnitUpgradedToMax(int unitId)
    {
        // 9 is the cap that CloneProgressManager enforces.
        return cloneProgress.getUnitLevel(unitId) >= 9;
    }

    public int unitsUnlockedCount()
    {
        int count = 0;
        foreach (Unit unit in UnitsSettings.getSettings().getUnits())
        {
            if (getUnitLevel(unit.unit.UnitId) > 0)
            {
                count++;
            }
        }
        return count;
    }

    public int unitsUpgradedToMaxCount()
    {
        int count = 0;
        foreach (Unit unit in UnitsSettings.getSettings().getUnits())
        {
            if (isUnitUpgradedToMax(unit.unit.UnitId))
            {
                count++;
            }
        }
        return count;
    }

    public int getUnitCards(int unitId)
    {
        return cloneProgress.getUnitCards(unitId);
    }

    public int getCardNeededToUpgrade(IUnit unit)
    {
        // A locked unit needs one card, matching addUnitCards, which unlocks a unit on its first
        // positive grant.
        if (getUnitLevel(unit.getIUnitId()) == 0)
        {
            return 1;
        }
        // Example: a unit whose rarity casts to 1, at level 3, needs 10 cards from the second row.
        return CloneProgressManager.UNIT_LEVEL_CARDS[(int)unit.getUnitRarity()].getValue()[getUnitLevel(unit.getIUnitId())];
    }

    public int getDnaNeededToUpgrade(IUnit unit)
    {
        // For example, a unit at level 2 needs 150 DNA.
        return CloneProgressManager.UPGRADE_COST[getUnitLevel(unit.getIUnitId())];
    }

    public int upgradeUnit(int unitId)
    {
        int level = cloneProgress.upgradeUnitLevel(unitId);

        // The callback fires only when the new level is above 1, so unlocking to level 1 is not
        // announced as an upgrade.
        if(cloneProgress.getUnitLevel(unitId) > 1)
        {
            Singleton<GlobalCallbacksManager>.Instance.unitUpgraded(unitId);
        }

        return level;
    }

    public bool canUpgradeUnit(IUnit unit, int dna)
    {
        // Both cards and DNA must meet the costs, with the DNA test being dna >= cost. Nothing is
        // spent here.
        return getUnitCards(unit.getIUnitId()) >= getCardNeededToUpgrade(unit) && !(dna < getDnaNeededToUpgrade(unit));
    }

    public Dictionary<int, int> getUnitLevelsDictionary()
    {
        Dictionary<int, int> dic = new Dictionary<int, int>();

        foreach (Unit unit in UnitsSettings.getSettings().getUnits())
        {
            int lvl = getUnitLevel(unit.unit.UnitId);
            if (lvl > 0)
            {
                // Ids must be distinct across both lists, since Dictionary.Add throws on a
                // duplicate key.
                dic.Add(unit.unit.UnitId, lvl);
            }
        }

        foreach (BaseEquipmentUnit beu in BaseSettings.getSettings().getEquipmentUnits())
        {
            int lvl = getUnitLevel(beu.getIUnitId());
            if (lvl > 0)
            {
                dic.Add(beu.getIUnitId(), lvl);
            }
        }

        return dic;
    }

    public int getMpCloningMachineLevel()
    {
        int unitCount = 0;
        int lvlSum = 0;

        foreach (Unit unit in UnitsSettings.getSettings().getUnits())
        {
            unitCount++;
            lvlSum += getUnitLevel(unit.unit.UnitId);
        }

        foreach (BaseEquipmentUnit beu in BaseSettings.getSettings().getEquipmentUnits())
        {
            unitCount++;
            lvlSum += getUnitLevel(beu.getIUnitId());
        }

        // Averages the levels of all units and equipment, with locked ones counting as 0, and adds
        // 0.4 before truncating. Example: 26 over 10 gives 2.6 + 0.4 = 3, while 25 over 10 gives
        // 2.9, truncated to 2. The result is then clamped to 1 to 9.
        int machineLvl = (int)((float)lvlSum / (float)unitCount + 0.4f);

        if (machineLvl < 1)
        {
            machineLvl = 1;
        }
        if (machineLvl > 9)
        {
            machineLvl = 9;
        }

        return machineLvl;
    }

    public void addUnitCards(int unitId, int cards)
    {
        cloneProgress.addUnitCards(unitId, cards);
        // Listeners receive the signed card delta.
        Singleton<GlobalCallbacksManager>.Instance.unitCardGained(unitId, cards);
    }

    public void spendUnitCards(int unitId, int cards)
    {
        // The amount must be positive. The stored count is lowered by passing a negative delta,
        // and listeners receive that negative number.
        if(cards <= 0)
        {
            throw new Exception("Invalid card count, has to be positive");
        }

        cloneProgress.addUnitCards(unitId, -cards);
        Singleton<GlobalCallbacksManager>.Instance.unitCardGained(unitId, -cards);
    }

    public BaseProgressManager getBaseProgress()
    {
        return baseProgress;
    }

    private IEnumerator timePlayedTrackingRoutine()
    {
        timePlayed = new PersistedValue(PersistedKey.TIME_PLAYED, 0);

        while (true)
        {
            // Uses a real-time wait, so time scale does not slow it. Any play since the last tick
            // that falls short of 90 seconds is not recorded.
            yield return new WaitForSecondsRealtime(90);
            timePlayed.setValue(timePlayed.getValue() + 90);
        }
    }

    public int getTimePlayed()
    {
        return timePlayed.getValue();
    }

}
