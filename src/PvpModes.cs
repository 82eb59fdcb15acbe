// Sent with a match invitation as its level id: the skirmish arena's build index.
public static class PvpModes
{
    public const int SKIRMISH_CASUL_LOBBY = (int)LevelsProgressManager.MissionIndex.Skirmish;
}
