/// <summary>
/// Enum of three button lock stages, numbered zero to two.
/// </summary>
public enum ButtonLockType
{
    PROLOG_STAGE,
    FIRST_MISSION_STAGE,
    SECOND_MISSION_STAGE
}
