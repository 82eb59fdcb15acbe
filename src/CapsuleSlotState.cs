/// <summary>
/// Slot states numbered zero to three; EMPTY is zero, so it is the default.
/// </summary>
public enum CapsuleSlotState
{
    EMPTY,
    IDLE,
    OPENING,
    OPENED
}
