/// <summary>
/// Match outcomes; VICTORY is zero, so an unset result counts as a victory.
/// </summary>
public enum SkirmishMatchResult
{
    VICTORY,
    DEFEAT,
    DRAW
}
