/// <summary>
/// Rarity levels numbered zero to two: COMMON, RARE, EPIC.
/// </summary>
public enum UnityRarity
{
    COMMON,
    RARE,
    EPIC
}
