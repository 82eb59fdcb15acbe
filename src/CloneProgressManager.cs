/*
 * Tracks each unit's level and card count in PersistedValue entries keyed by unit id, and exposes
 * static tables giving the cards and DNA an upgrade needs at each level. Both getters first check
 * a separate PlayerPrefs key for the unit. If that key exists, they copy its value into the
 * persisted entry and delete the key, and only then read the entry. Levels are capped at 9, and
 * when nothing is stored unit 1 starts at level 1 with 5 cards.
 */
using UnityEngine;

/// <summary>
/// Manages the user's progress on the clone, weapon, projectile or dna-booster units.
/// </summary>
public class CloneProgressManager
{
    /// <summary>
    /// Rows are picked by the unit's rarity cast to int, and columns by the current level, from 0
    /// to 10. UserProgressManager returns 1 at level 0 without reading column 0.
    /// </summary>
    public static readonly ProIntArray[] UNIT_LEVEL_CARDS = new ProIntArray[] 
    {
        new ProIntArray(new int[]{ 0,  10,  25,  50,  100, 200, 500, 1000, 2000, 5000, 10000 }),
        new ProIntArray(new int[]{ 0,  5,  7,  10,  20, 50, 100, 200, 500, 1000, 2000 }),
        new ProIntArray(new int[]{ 0,  2,  4,   6,  10, 20, 50, 100, 200, 500, 1000 })
    };

    public static ProInt[] antihackDummies = new ProInt[]
        {
            new ProInt(0),
            new ProInt(10),
            new ProInt(25)
        };

    /// <summary>
    /// Indexed by the current level to give the DNA cost of the next upgrade; for example, level 3
    /// costs 300.
    /// </summary>
    public static readonly int[] UPGRADE_COST = new int[]
    {
        0,        50,
        150, 300, 500, 1500,
        3000, 5000, 10000
    };

    public int getUnitLevel(int unitId)
    {
        int initial = 0;
        if (PlayerPrefs.HasKey("CXAAXjntka" + getCryptedId(unitId)))
        {
            // In this branch initial stays 0, so unit 1's default of 1 does not apply once a value
            // has been moved.
            new PersistedValue(PersistedKey.UNIT_LEVEL.setSuffix(unitId), initial).setValue(PlayerPrefs.GetInt("CXAAXjntka" + getCryptedId(unitId)));
            PlayerPrefs.DeleteKey("CXAAXjntka" + getCryptedId(unitId));
        }
        else if (unitId == 1)
        {
            initial = 1;
        }
        int level = new PersistedValue(PersistedKey.UNIT_LEVEL.setSuffix(unitId), initial).getValue();

        // Stored levels above 9 are clipped when read, but they are not rewritten.
        if (level > 9) level = 9;

        return level;
    }

    public int getUnitCards(int unitId)
    {
        int initial = 0;
        if (PlayerPrefs.HasKey("CXAAXljntka" + getCryptedId(unitId)))
        {
            new PersistedValue(PersistedKey.UNIT_CARDS.setSuffix(unitId), initial).setValue(PlayerPrefs.GetInt("CXAAXljntka" + getCryptedId(unitId)));
            PlayerPrefs.DeleteKey("CXAAXljntka" + getCryptedId(unitId));
        }
        else if(unitId == 1)
        {
            // Unit 1 gets 5 cards only when neither a persisted nor a separate PlayerPrefs value
            // exists.
            initial = 5;
        }
        PersistedValue cards = new PersistedValue(PersistedKey.UNIT_CARDS.setSuffix(unitId), initial);
        return cards.getValue();
    }

    public int upgradeUnitLevel(int unitId)
    {
        int increasedBy = getUnitLevel(unitId) + 1;

        // At level 9 this writes 9 again and returns 9.
        if (increasedBy > 9) increasedBy = 9;

        new PersistedValue(PersistedKey.UNIT_LEVEL.setSuffix(unitId), 0).setValue(increasedBy);
        return increasedBy;
    }

    public void addUnitCards(int unitId, int cards)
    {
        // The first positive grant also raises a level-0 unit to level 1, which unlocks it. A
        // negative count, as used for spending, never changes the level.
        if (cards > 0 && getUnitLevel(unitId) == 0)
        {
            upgradeUnitLevel(unitId);
        }
        PersistedValue unlocked = new PersistedValue(PersistedKey.UNIT_CARDS.setSuffix(unitId), 0);
        // The new total builds on getUnitCards, so any moved value or unit 1's default of 5 is
        // counted before the delta is added.
        unlocked.setValue(getUnitCards(unitId) + cards);
    }

    private int getCryptedId(int id)
    {
        // Example: id 1 gives (1 + 2) * 13 + 113 = 152, which is appended to the PlayerPrefs key
        // prefixes above.
        return (id + 2) * 13 + 113;
    }
}
