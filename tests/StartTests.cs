using PlayFab;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class StartTests : GameTest
{
    [Fact]
    public void FirstStartLogsInWithNewDeviceIdAndLoadsPrologue()
    {
        StartGame();
        Assert.True(PlayfabManager.Instance.isLoggedIn());
        Assert.Single(PlayFabTitle.Accounts);
        Assert.Equal(1, Persisted(PersistedKey.GAME_START_COUNT));
        Assert.Equal(6, SceneManager.GetActiveScene().buildIndex);
    }
}
