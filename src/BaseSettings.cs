/*
 * Central settings asset that lists equipment units, layouts and skins plus the slot count, with
 * lookups by id. In play mode it is fetched from ResourcesManager; outside play mode it is loaded
 * directly from Resources. Layout and skin lookups fall back to the first entry for an unknown id,
 * while the equipment lookup returns null.
 */
using System.Collections.Generic;
using UnityEngine;

public class BaseSettings : ScriptableObject
{
    [SerializeField]
    int slotCount = 5;
    [SerializeField]
    List<BaseEquipmentUnit> equipmentUnits;
    [SerializeField]
    List<BaseLayout> layouts;
    [SerializeField]
    List<BaseSkin> skins;
    /// <summary>
    /// The default per-turn coin amount, 200, is static and shared by every instance.
    /// </summary>
    static ProInt defCoinsPerTurn = new ProInt(200);

    public static BaseSettings getSettings()
    {
        if (Application.isPlaying)// Cannot use resources manager in editor mode as it is a singleton.
        {
            return Singleton<ResourcesManager>.Instance.getBaseSettings();
        }
        else
        {
            return Resources.Load<BaseSettings>("Settings/Base/BaseSettings");
        }
    }

    public int getSlotCount()
    {
        return slotCount;
    }

    public List<BaseLayout> getLayouts()
    {
        return layouts;
    }

    public List<BaseSkin> getSkins()
    {
        return skins;
    }

    public BaseLayout getLayout(int id)
    {
        foreach (BaseLayout layout in layouts)
        {
            if (layout.getId() == id)
            {
                return layout;
            }
        }

        // An unknown id falls back to the first layout, and an empty list throws
        // ArgumentOutOfRangeException.
        return layouts[0];
    }

    public BaseSkin getSkin(int id)
    {
        foreach (BaseSkin skin in skins)
        {
            if (skin.getId() == id)
            {
                return skin;
            }
        }

        // Same fallback as getLayout: an unknown id gives the first skin.
        return skins[0];
    }

    public List<BaseEquipmentUnit> getEquipmentUnits()
    {
        return equipmentUnits;
    }

    /// <summary>
    /// Searches by EquipmentID.
    /// </summary>
    public BaseEquipmentUnit getEquipmentUnit(int id)
    {
        for (int i = 0; i < equipmentUnits.Count; i++)
        {
            if (equipmentUnits[i].EquipmentID == id)
            {
                return equipmentUnits[i];
            }
        }

        // Unlike layouts and skins, a missing equipment id yields null, so callers must check for
        // it.
        return null;
    }

    public static int getcoinsPerTurn()
    {
        return defCoinsPerTurn.getValue();
    }

    public static int getcoinsPerTurnAttacker(int round)
    {
        // Returns 150 plus 100 per round, so round 0 gives 150 and round 3 gives 450.
        return 150 + (round * 100);
    }

}
