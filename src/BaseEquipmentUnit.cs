/*
 * Describes one piece of base equipment as an asset: its id, rarity, spawn prefab, base-edit
 * presentation and base-point cost. Health, damage and level-scalable stats all grow by 10% for
 * each level above 1. Spawning applies the level to every level-scalable component in the new
 * object. Its IUnit getters expose these fields, and the unit's level is read from
 * UserProgressManager by equipment id.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu (menuName ="Base/EquipmentUnit")]
public class BaseEquipmentUnit : ScriptableObject, IUnit
{
    [SerializeField]
    int equipmentId;
    [SerializeField]
    UnityRarity rarity;
    [SerializeField]
    float height;
    [SerializeField]
    GameObject unitPrefab;
    [Header("Ingame stats:")]
    [SerializeField]
    int maxHealth;
    [SerializeField]
    float damagePerSecond;
    [Header("Base edit info:")]
    [SerializeField]
    string equipmentName;
    [SerializeField]
    Sprite icon;
    [SerializeField]
    GameObject UIPreview;
    [SerializeField]
    List<UnitStat> stats;
    [SerializeField]
    Sprite capacityIcon;
    [SerializeField]
    int basepoints;
    [SerializeField]
    AudioClip baseDeployAudio;
    [SerializeField]
    string description;
    [SerializeField]
    bool released = true;

    public int EquipmentID{
        get{
            return equipmentId;
        }
    }

    public int getHealth(int level = 1)
    {
        // Multiplies by 1.1 to the power of (level - 1) and truncates. For example, maxHealth 1000
        // gives 1000 at level 1, 1210 at level 3 and 909 at level 0.
        return (int)(maxHealth * Mathf.Pow(1.1f,level-1));
    }

    public float getDamagePerSecond(int level = 1)
    {
        return damagePerSecond * Mathf.Pow(1.1f, level - 1);
    }

    public int getIUnitBaseCapacity()
    {
        return basepoints;
    }

    public string getIUnitDescription()
    {
        return description;
    }

    public int getIUnitId()
    {
        return equipmentId;
    }

    public string getIUnitName()
    {
        return equipmentName;
    }

    public Sprite getIUnitIcon()
    {
        return icon;
    }

    public GameObject SpawnEquipmentUnit(Vector3 spawnPlace, int level)
    {
        // Levels below 1 are raised to 1, so spawned units never get scaled below their base
        // stats.
        if (level<1)
        {
            level = 1;
        }

        GameObject go = GameObject.Instantiate(unitPrefab);
        // spawnPlace is a copied struct, so the caller's vector is unchanged. For example, y 0
        // with height 1.5 spawns the unit at y 1.5.
        spawnPlace.y += height;
        go.transform.position = spawnPlace;

        SetUnitLevel(go, level);

        return go;
    }

    void SetUnitLevel(GameObject obj, int level)
    {
        // Passing true includes inactive children, so disabled parts also receive the level.
        IUnitLevelScalable[] levelScalable = obj.GetComponentsInChildren<IUnitLevelScalable>(true);
        for (int i = 0; i < levelScalable.Length; i++)
        {
            levelScalable[i].setLevel(level);
        }
    }

    public GameObject getUIPreview()
    {
        return UIPreview;
    }

    public int getIUnitBluePrice()
    {
        return -1;
    }

    public UnityRarity getUnitRarity()
    {
        return rarity;
    }

    public List<UnitStat> getUnitStats(int level = 1)
    {
        // The new list holds the same entries. Each scaled stat is replaced with a new UnitStat
        // rather than changed in place, so the serialized stats list keeps its base values.
        List<UnitStat> finalStats = new List<UnitStat>(stats);

        for (int i = 0; i < finalStats.Count; i++)
        {
            if (finalStats[i].LevelScalable)
            {
                // For example, Amount 200 at level 2 becomes 220, and the fifth argument is a
                // tenth of the scaled amount, 22.
                finalStats[i] = new UnitStat(finalStats[i].StatName, finalStats[i].StatIcon, (int)(finalStats[i].Amount * Mathf.Pow(1.1f, level - 1)), finalStats[i].LevelScalable, (int)(finalStats[i].Amount * Mathf.Pow(1.1f, level - 1) * 0.1f),finalStats[i].ShowInBaseEdit);
            }
        }

        // The capacity stat always goes first. It uses the fixed basepoints value and is never
        // level-scaled.
        finalStats.Insert(0, new UnitStat("base capacity", capacityIcon, basepoints, false, 0,false));

        return finalStats;
    }

    public AudioClip getBaseDeployAudio()
    {
        return baseDeployAudio;
    }

    public int getIUnitLevel()
    {
        return Singleton<UserProgressManager>.Instance.getUnitLevel(EquipmentID);
    }

    public bool getIUnitReleased()
    {
        return released;
    }
}
