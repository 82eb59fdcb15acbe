/// <summary>
/// Unit voice stages, numbered zero to two in the declared order.
/// </summary>
public enum UnitVoiceStage
{
    RESSURECTION,
    DEATH,
    JUMP
}
