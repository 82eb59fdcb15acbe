/*
 * Signs the player in to Google Play Games and exposes its server auth code to other login code.
 * initialise configures and activates the platform, counts app starts in PlayerPrefs and starts
 * login, which is interactive only on the first start. On failure, login retries once after two
 * seconds. On success it runs onLogin, which waits up to four seconds for an auth code, then sets
 * ready and authenticated and notifies CloneAchievements. isReady becomes true whether or not a
 * code arrived, so callers should check hasAuthCode separately.
 */
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using System.Collections;
using UnityEngine;

public class GPGSManager : Singleton<GPGSManager>
{
    private const string START_COUNT = "GPGSstartCount";

    private bool authenticated;
    private bool ready;

    private int loginTries = 0;

    public void initialise()
    {
        Singleton<LoggingManager>.Instance.log("X87X - GPGS init");

        PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder().RequestServerAuthCode(false).RequestIdToken().Build();

        PlayGamesPlatform.DebugLogEnabled = true;
        PlayGamesPlatform.InitializeInstance(config);
        PlayGamesPlatform.Activate();

        // The count is incremented before it is read, so the first launch reads 1 and logs in
        // non-silently.
        PlayerPrefs.SetInt(START_COUNT, PlayerPrefs.GetInt(START_COUNT, 0) + 1);

        login(PlayerPrefs.GetInt(START_COUNT, 0) == 1 ? false : true);
    }

    public void login(bool silent)
    {
        // loginTries counts every attempt, including the delayed retry, and is not reset here.
        loginTries++;

        if(PlayGamesPlatform.Instance.IsAuthenticated())
        {
            Singleton<LoggingManager>.Instance.log("X87X - GPGS authenticated");
            StartCoroutine(onLogin());
        }
        else
        {
            Singleton<LoggingManager>.Instance.log("X87X - GPGS authenticating");
            ready = false;

            PlayGamesPlatform.Instance.Authenticate((bool success) =>
            {
                Singleton<LoggingManager>.Instance.log("X87X - GPGS authenticating ended - succes:" + success);
                if (success)
                {
                    StartCoroutine(onLogin());
                }
                else if (loginTries > 1)
                {
                    ready = true;
                }
                else
                {
                    Invoker.InvokeDelayed(delegate { login(silent); }, 2);
                }
            }, silent);
        }
    }

    private IEnumerator onLogin()
    {
        float timeout = 4f;

        // Polls once per frame and ends on an auth code longer than 2 characters or after about 4
        // seconds of frame time; ready is set in both cases.
        while (timeout > 0f)
        {
            yield return null;

            timeout -= Time.deltaTime;

            if (PlayGamesPlatform.Instance.GetServerAuthCode() != null && PlayGamesPlatform.Instance.GetServerAuthCode().Length > 2)
                break;
        }

        ready = true;
        authenticated = true;

        Singleton<CloneAchievements>.Instance.OnAuthenticated(true);
    }

    public bool isReady()
    {
        return ready;
    }

    public bool hasAuthCode()
    {
        bool ok = PlayGamesPlatform.Instance.GetServerAuthCode() != null && PlayGamesPlatform.Instance.GetServerAuthCode().Length > 2;
        Singleton<LoggingManager>.Instance.log("X87X - GPGS has auth code:" + ok);
        return ok;
    }

    public bool isLoggedIn()
    {
        return PlayGamesPlatform.Instance.IsAuthenticated();
    }

    public void logout()
    {
        PlayGamesPlatform.Instance.SignOut();
    }

    public string getAuthCode()
    {
        Singleton<LoggingManager>.Instance.log("X87X - GPGS auth code requested");
        return PlayGamesPlatform.Instance.GetServerAuthCode();
    }
}
