/// <summary>
/// Mission lifecycle contract with three hooks: MissionAwake, RoundAwake and RoundStart.
/// </summary>
public interface MissionController
{
    void MissionAwake();
    void RoundAwake();
    void RoundStart();
}
