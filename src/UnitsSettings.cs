/*
 * Unit catalogue asset with static lookups over it: by id among player units, by id among player
 * units and then base equipment units, and a seeded random pick by rarity among released units.
 * The Unit struct wraps a PlayerUnit and orders units by blue price.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class UnitsSettings : ScriptableObject
{
    [SerializeField]
    private List<Unit> units;
    
    public List<Unit> getUnits()
    {
        return units;
    }

    public static UnitsSettings getSettings()
    {
        // During play the catalogue comes from ResourcesManager; outside play it is loaded from
        // Resources.
        if (Application.isPlaying)
        {
            return Singleton<ResourcesManager>.Instance.getUnits();
        }

        return Resources.Load<UnitsSettings>("Settings/Singleplayer/Units");
    }

    public static PlayerUnit getUnit(int unitId)
    {
        foreach (Unit unit in getSettings().units)
        {
            if (unit.unit.UnitId == unitId)
                return unit.unit;
        }

        return null;
    }

    public static IUnit getIUnit(int unitId)
    {
        foreach (Unit unit in getSettings().units)
        {
            if (unit.unit.UnitId == unitId)
                return unit.unit;
        }

        foreach (BaseEquipmentUnit equipmentUnit in BaseSettings.getSettings().getEquipmentUnits())
        {
            if (equipmentUnit.getIUnitId() == unitId)
                return equipmentUnit;
        }

        // Unlike getUnit, an unknown id throws here instead of returning null.
        throw new Exception("Unknown unit id (" + unitId + ")");
    }

    public static IUnit getRandomIUnitWithRarirty(UnityRarity rarity, int seed)
    {
        List<IUnit> iUnits = new List<IUnit>();

        foreach (Unit unit in getSettings().getUnits())
        {
            if (unit.unit.getUnitRarity() == rarity && unit.unit.getIUnitReleased())
                iUnits.Add(unit.unit);
        }

        foreach (BaseEquipmentUnit iUnit in BaseSettings.getSettings().getEquipmentUnits())
        {
            if (iUnit.getUnitRarity() == rarity && iUnit.getIUnitReleased())
                iUnits.Add(iUnit);
        }

        System.Random rand = new System.Random(seed);

        // The same seed and catalogue always give the same pick; with no candidates, Next returns
        // 0 and the indexing throws.
        return iUnits[rand.Next(0, iUnits.Count)];
    }
}

[System.Serializable]
public struct Unit : IComparable
{
    public PlayerUnit unit;

    public int CompareTo(object obj)
    {
        // Sorts ascending by blue price: 50 against 80 gives -1; an argument that is not a Unit
        // throws on the cast.
        if (((Unit)obj).unit.getIUnitBluePrice() > this.unit.getIUnitBluePrice())
            return -1;
        else if (((Unit)obj).unit.getIUnitBluePrice() == this.unit.getIUnitBluePrice())
            return 0;
        return 1;
    }
}
