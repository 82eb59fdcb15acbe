/*
 * Authenticates the local Game Center user and keeps its player id, which stands in as the auth
 * code. login clears the state first. The callback then sets initialised whether or not sign-in
 * worked, and stores the id only on success. isLoggedIn and hasAuthCode both just test that id.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.SocialPlatforms.GameCenter;

public class GameCenterManager : Singleton<GameCenterManager>
{
    private bool initialised;

    private string playerId;

    public void initialise()
    {
        GameCenterPlatform.ShowDefaultAchievementCompletionBanner(true);
        login();
    }

    public void login()
    {
        initialised = false;
        playerId = null;

        Social.localUser.Authenticate(delegate (bool success)
        {
            initialised = true;

            if (success)
            {
                playerId = Social.localUser.id;
            }
        });
    }

    public bool hasAuthCode()
    {
        return playerId != null;
    }

    public string getPlayerAuthCode()
    {
        return playerId;
    }

    public bool isInitialised()
    {
        return initialised;
    }

    public bool isLoggedIn()
    {
        return hasAuthCode();
    }

    /// <summary>
    /// Only forgets the stored id; the platform session itself is not touched.
    /// </summary>
    public void logout()
    {
        playerId = null;
    }
}
