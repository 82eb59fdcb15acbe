/*
 * A serializable record of one unit stat: its name, icon and amount, whether it scales with level,
 * its next-level bonus and whether base editing shows it.
 */
using UnityEngine;

[System.Serializable]
public struct UnitStat
{
    #region Public methods

    public UnitStat(string name, Sprite icon, int amount, bool scalable, int nextLevelBonus, bool showInBaseEdit = true)
    {
        statName = name;
        statIcon = icon;
        this.amount = amount;
        levelScalable = scalable;
        this.nextLevelBonus = nextLevelBonus;
        // Stored inverted so that a default false field means the stat is shown; ShowInBaseEdit
        // inverts it back.
        hideInBaseEdit = !showInBaseEdit;
    }

    #endregion

    #region Public fields

    public string StatName
    {
        get
        {
            return statName;
        }
    }

    public Sprite StatIcon
    {
        get
        {
            return statIcon;
        }
    }

    public int Amount
    {
        get
        {
            return amount;
        }
    }

    public bool LevelScalable
    {
        get
        {
            return levelScalable;
        }
    }

    public int NextLevelBonus
    {
        get
        {
            return nextLevelBonus;
        }
        // The only setter. Because UnitStat is a struct, setting it on a copy leaves the original
        // unchanged.
        set
        {
            nextLevelBonus = value;
        }
    }

    public bool ShowInBaseEdit
    {
        get
        {
            return !hideInBaseEdit;
        }
    }

    #endregion

    #region Private fields

    /// <summary>
    /// SerializeField lets the inspector and the serializer fill these private fields, while code
    /// reads them through the getters.
    /// </summary>
    [SerializeField]
    private string statName;
    [SerializeField]
    private Sprite statIcon;
    [SerializeField]
    private int amount;
    [SerializeField]
    private int nextLevelBonus;
    [SerializeField]
    private bool levelScalable;
    [SerializeField]
    private bool hideInBaseEdit;

    #endregion
}
