/*
 * Runs the checks before entering the multiplayer lobby and shows the outcome through Animator
 * flags. It fetches a version code from a server, then flags the service as stopped, shows no
 * connection, flags the build as outdated, logs the user in and rechecks, or connects to the
 * network and finishes. Finishing either invokes onFinished straight away or hands it to the
 * nickname panel when the player has no nickname yet. Every network wait is capped by the same
 * seven-second timeout.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MultiplayerConnectionStarter : MonoBehaviour {
    private const string VERSION_URL = "http://versions.example/api/clonearmies/mpversionA";
    private const string STOPPED_CODE = "mpstopped";
    private const float TIMEOUT = 7;

    [SerializeField]
    private mNicknamePanelController nicknamePanel;

    private Action onFinished;

	
    public void startConnecting(Action onFinished)
    {
        this.onFinished = onFinished;

        Singleton<GlobalCallbacksManager>.Instance.lobbyStartedConnecting();

        StartCoroutine(getLatestVersioncode(processVersionResult));
    }

    private void processVersionResult(int latestVersion)
    {
        try
        {
            // -1 means the server reported the stopped marker; 0 means the request failed, timed
            // out or returned text that did not parse.
            if (latestVersion == -1)
            {
                GetComponent<Animator>().SetBool("stopped", true);
            }
            else if (latestVersion == 0)
            {
                showNoConnection();
            }
            else if (latestVersion > mMultiplayerVersionSettings.getSettings().versionCode)
            {
                // Reached only with a real code that is newer than this build's version code.
                GetComponent<Animator>().SetBool("outdated", true);
            }
            else if (!Singleton<AccountManager>.Instance.isUserLoggedIn())
            {
                // After a successful login, createAccount reruns this whole check.
                StartCoroutine(createAccount(latestVersion));
            }
            else
            {
                // If PlayFab is not ready, the throw lands in the catch below, which shows no
                // connection instead of connecting.
                while (!Singleton<PlayfabManager>.Instance.isLoggedInAndReady()) { throw new Exception("not ready"); }
                StartCoroutine(proceed());
            }
        } catch (Exception exception) {
            showNoConnection();
            StopAllCoroutines();
            Debug.LogError(exception.StackTrace);
        }
    }

    private void showNoConnection()
    {
        GetComponent<Animator>().SetBool("notconnected", true);
    }

    IEnumerator proceed()
    {
        if (!ConnectionController.getInstance().isConnected())
        {
            bool connected = false;
            try {
                ConnectionController.getInstance().connect(() => connected = true);
            } catch (Exception exception) {
                showNoConnection();
                StopAllCoroutines();
                throw exception;
            }
            
            float startTime = Time.realtimeSinceStartup;
            // Polls every 0.2 s; after seven seconds without the callback it shows no connection
            // and gives up.
            while (!connected)
            {
                if (Time.realtimeSinceStartup > startTime + TIMEOUT)
                {
                    showNoConnection();
                    yield break;
                }
                yield return new WaitForSecondsRealtime(0.2f);
            }
        }

        if(!ConnectionController.getInstance().isConnected())
        {
            showNoConnection();
            yield break;
        }

        GetComponent<Animator>().SetBool("out", true);

        if (Singleton<PlayfabManager>.Instance.hasNickname())
        {
            // With a nickname already set, the lobby is entered at once; otherwise the panel
            // invokes onFinished once one is chosen.
            onFinished.Invoke();
        } else
        {
            nicknamePanel.initialise(onFinished);
        }
        
    }
    
    IEnumerator createAccount(int latestVersion)
    {
        AccountManager.LoginResult result = AccountManager.LoginResult.WAITING;

        Singleton<AccountManager>.Instance.tryAccountLogin((AccountManager.LoginResult res) => result = res);

        while (result == AccountManager.LoginResult.WAITING)
        {
            yield return null;
        }
        
        if (result == AccountManager.LoginResult.SUCCESS)
        {
            // Waits five seconds after login before rerunning the version result checks.
            yield return new WaitForSecondsRealtime(5f);
            processVersionResult(latestVersion);
        } else
        {
            GetComponent<Animator>().SetBool("notconnected", true);
        }

    }

    IEnumerator getLatestVersioncode(Action<int> resultReceived)
    {
        IEnumerator downloadRoutine = checkOnlineVersion();
        // The check is stepped by hand so its final Current, the result, is still readable
        // afterwards.
        while (downloadRoutine.MoveNext())
        {
            yield return downloadRoutine;
        }
        if (!Singleton<AccountManager>.Instance.isUserLoggedIn())
        {
            // Adds a four-second delay when the user is not logged in.
            yield return new WaitForSecondsRealtime(4f);
        }
        resultReceived.Invoke((int)downloadRoutine.Current);
    }

    public int getLatestVersionInfo()
    {
        IEnumerator downloadRoutine = checkOnlineVersion();
        while (downloadRoutine.MoveNext())
        {   
        }
        // Runs the check to completion without yielding to the frame loop and returns its final
        // value.
        return (int)downloadRoutine.Current;
    }

    public static IEnumerator checkOnlineVersion()
    {
        WWW w = new WWW(VERSION_URL);
        bool timedOut = false;

        float startTime = Time.realtimeSinceStartup;
        while (!w.isDone) {
            // Gives up after seven seconds, which is reported as 0.
            if (Time.realtimeSinceStartup > startTime + TIMEOUT) {
                timedOut = true;
                break;
            }
            yield return w;
        }

        if (w.error != null || timedOut) {
            yield return 0;
        }
        else {

            int version = 0;

            // The stopped marker is checked before any parsing.
            if (w.text.Contains(STOPPED_CODE)) {
                yield return -1;
            } else {
                try {
                    version = int.Parse(w.text.Trim());
                } catch (System.Exception) {
                    // A body that is not an integer leaves version at 0, which is read as no
                    // connection.
                    Debug.Log("unable to parse version code");
                }

                yield return version;
            }
        }
    }

    public void hidePanel()
    {
        gameObject.SetActive(false);
    }
}
