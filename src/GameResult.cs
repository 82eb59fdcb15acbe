// Scene build indices passed to MainGameController.Exit; MultiplayerGameController.Exit sends 1 on to the lobby.
public static class GameResult
{
    public const int MENU_RETURN = 0;
    public const int DEFEAT = 1;
}
