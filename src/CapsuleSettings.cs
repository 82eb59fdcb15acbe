/*
 * Holds the capsule types and one drop order per rarity. getSettings loads the asset from
 * Resources outside play mode and from ResourcesManager while playing. getRecommendedDrop first
 * follows the rarity's scripted drop order, then falls back to a random eligible unit.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CapsuleSettings : ScriptableObject
{
    [SerializeField]
    private CapsuleType[] capsuleTypes = null;

    [SerializeField]
    private CapsuleRarityDropOrder[] dropOrders = null;

    public CapsuleType[] getCapsuleTypes ()
    {
        return capsuleTypes;
    }

    public static CapsuleSettings getSettings ()
    {
        if (!Application.isPlaying)
        {
            return Resources.Load<CapsuleSettings>("Settings/Capsules");
        }
        else
        {
            return Singleton<ResourcesManager>.Instance.getCapsuleSettings();
        }
    }

    public static CapsuleType getCapsuleType(int id)
    {
        var capsuleTypes = getSettings().capsuleTypes;
        foreach (var capsuleType in capsuleTypes)
        {
            if (capsuleType.CapsuleId == id)
            {
                return capsuleType;
            }
        }
        throw new Exception("uknown capsule id " + id);
    }

    /// <summary>
    /// dropOrders is indexed by the rarity's enum value, so its entries must follow the enum's
    /// order.
    /// </summary>
    public CapsuleRarityDropOrder getDropOrder(UnityRarity rarity)
    {
        return dropOrders[(int)rarity];
    }

    public int getRecommendedDrop(UnityRarity rarity)
    {
        var dropOrder = dropOrders[(int)rarity];
        // Progress is persisted per rarity through the key's suffix, so the scripted order
        // continues across sessions.
        var progress = new PersistedValue(PersistedKey.UNIT_DROP_ORDER_PROGRESS.setSuffix((int)rarity), 0);

        while (dropOrder.drops.Length > progress.getValue())
        {
            var currentLevelDrop = dropOrder.drops[progress.getValue()];
            // The entry is consumed even when its roll skips it.
            progress.setValue(progress.getValue() + 1);
            // Random.Range(1, 101) yields 1 to 100, so a skipChance of 30 passes on 71 of 100
            // rolls, and 0 or 1 always passes.
            if (currentLevelDrop.skipChance <= UnityEngine.Random.Range(1, 101))
            {
                return (int)currentLevelDrop.units[UnityEngine.Random.Range(0, currentLevelDrop.units.Length)];
            }
        }

        // Fallback pool: released units and equipment of this rarity whose level is below 9.
        // Returns 0 when none qualify.
        List<IUnit> orderUnits = new List<IUnit>();
        foreach(var unit in UnitsSettings.getSettings().getUnits())
        {
            if (unit.unit.getUnitRarity() == rarity && unit.unit.getIUnitReleased() &&
                Singleton<UserProgressManager>.Instance.getUnitLevel(unit.unit.UnitId) < 9)
            {
                orderUnits.Add(unit.unit);
            }
        }
        foreach (var unit in BaseSettings.getSettings().getEquipmentUnits())
        {
            if (unit.getUnitRarity() == rarity && unit.getIUnitReleased() &&
                Singleton<UserProgressManager>.Instance.getUnitLevel(unit.EquipmentID) < 9)
            {
                orderUnits.Add(unit);
            }
        }

        if(orderUnits.Count == 0)
        {
            return 0;
        }

        var id = orderUnits[UnityEngine.Random.Range(0, orderUnits.Count)].getIUnitId();
        return id;
    }
}
