/// <summary>
/// Twelve brackets, four each of bronze, silver and gold, numbered 0 to 11.
/// </summary>
public enum RatingBracket
{
    BRONZE1,
    BRONZE2,
    BRONZE3,
    BRONZE4,
    SILVER1,
    SILVER2,
    SILVER3,
    SILVER4,
    GOLD1,
    GOLD2,
    GOLD3,
    GOLD4
}
