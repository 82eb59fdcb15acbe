public static class NicknameGenerator
{
    private const string BASE_NAME = "Player";

    // Attempt 0 is the plain name; each retry after a taken name adds its number.
    public static string generateName(int attempt)
    {
        return attempt == 0 ? BASE_NAME : BASE_NAME + attempt;
    }
}
