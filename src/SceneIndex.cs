/// <summary>
/// Names build index 5 as LOBBY; as a const, it is inlined into callers.
/// </summary>
public static class SceneIndex
{
    public const int LOBBY = 5;
}
