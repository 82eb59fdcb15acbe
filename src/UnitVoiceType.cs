/// <summary>
/// Unit voice types; the only one, JUGGERNAUT, is zero.
/// </summary>
public enum UnitVoiceType
{
    JUGGERNAUT
}
