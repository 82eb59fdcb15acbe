/// <summary>
/// Holds one compile-time string constant, which is inlined into every caller.
/// </summary>
public static class GameConstants
{
    public const string FACEBOOKPROFILEIMAGE_CONNECTIONSTRING = "/";
}
