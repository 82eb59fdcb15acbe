/*
 * Runs the startup sequence once per app session. The static loaded flag makes any later copy of
 * this object destroy itself. The coroutine shows the transition, counts game starts, and waits
 * for the account login within a time window. It then waits for save-data recovery and initialises
 * the tutorial. A player who has not finished the prologue is sent straight into the prologue
 * scene. Otherwise the transition is hidden and the flag is set.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class SetupController : MonoBehaviour
{
    private bool hasInternet = false;
    private const float MIN_SETUP_TIME = 2f;
    private AccountManager.LoginResult loginResult;
    /// <summary>
    /// Raised to 20 seconds on the very first game start, so it is not a constant.
    /// </summary>
    private float MAX_SETUP_TIME = 8f;
    public static bool loaded = false;

    // Use this for initialization
    void Start()
    {
        if (loaded){
            Destroy(gameObject);
        }
        else{
            StartCoroutine(setupRoutine());
        }
    }

    private IEnumerator setupRoutine()
    {
        SceneTransitionManager.Instance.showTransition();
        PersistedValue setupCount = new PersistedValue(PersistedKey.GAME_START_COUNT, 0);
        setupCount.setValue(setupCount.getValue()+1);
        var startTime = Time.realtimeSinceStartup;
        // The start count is incremented before this check, so a value of 1 means this is the
        // first launch ever.
        if (setupCount.getValue() == 1){
            MAX_SETUP_TIME = 20f;
        }
        // Reset before the login call, because savedAccountLoginResult overwrites it
        // asynchronously and the wait loop polls it.
        loginResult = AccountManager.LoginResult.WAITING;
        yield return null;
        
        AccountManager.Instance.tryAccountLogin(savedAccountLoginResult);

        // Keeps looping for at least MIN_SETUP_TIME seconds. After that it keeps looping only
        // while the login is still pending and MAX_SETUP_TIME has not passed. Example: a login
        // that finishes at 0.5 s still waits until 2 s, and a login that never answers stops
        // waiting at 8 s, or at 20 s on first launch.
        while ((loginResult == AccountManager.LoginResult.WAITING && Time.realtimeSinceStartup - startTime < MAX_SETUP_TIME) || Time.realtimeSinceStartup-startTime<MIN_SETUP_TIME){
            yield return new WaitForSecondsRealtime(0.1f);
        }

        // On a ban the routine stops here, the transition stays up and loaded stays false.
        if (loginResult == AccountManager.LoginResult.BAN){
            yield break;
        }

        if (!UserProgressManager.Instance.IsMissionCompleted(LevelsProgressManager.MissionIndex.Prolog)){
            
            yield return null;
            yield return null;
            while(GameSavingManager.Instance.recoveringData ){
                yield return null;
            }
            
            TutorialManager.Instance.init();
            // po recoveru opet check
            if (!UserProgressManager.Instance.IsMissionCompleted(LevelsProgressManager.MissionIndex.Prolog)){
                // Keeps this object, and so the coroutine, alive across the single-mode scene load
                // that follows.
                GameObject.DontDestroyOnLoad(gameObject);

                // The prologue enum value is used directly as the scene build index.
                AsyncOperation asyncLoad = SceneManager.LoadSceneAsync((int)LevelsProgressManager.MissionIndex.Prolog, LoadSceneMode.Single);
                while (!asyncLoad.isDone) {
                    yield return null;
                }
                
                // wait for default scene GM to wake and call network        
                yield return new WaitForSecondsRealtime(0.05f);
                SceneTransitionManager.Instance.hideTransition();
                // Sets the flag before the object is destroyed, so any setup object created later
                // removes itself.
                loaded = true;
                Destroy(gameObject);
                yield break;
            }
        }
        else{
            // not first start
            while(GameSavingManager.Instance.recoveringData ){
                yield return null;
            }
            TutorialManager.Instance.init();
        }
        
        SceneTransitionManager.Instance.hideTransition();
        yield return new WaitForSecondsRealtime(0.75f);
        loaded = true;
    }

    void savedAccountLoginResult(AccountManager.LoginResult result){
        loginResult = result;
    }

    IEnumerator getInternetConnectionStatus()
    {
        // Steps the version-check enumerator by hand and then reads its last yielded value.
        var downloadRoutine = MultiplayerConnectionStarter.checkOnlineVersion();
        while (downloadRoutine.MoveNext())
        {
            yield return downloadRoutine;
        }
        try
        {
            // Above 10 or exactly -1 counts as online. If the value cannot be cast to int, the
            // catch instead compares it with the string "mpstopped".
            if (10 < (int) downloadRoutine.Current || (int)downloadRoutine.Current == -1) hasInternet = true;
            else hasInternet = false;
        }
        catch (System.Exception)
        {
            if (downloadRoutine.Current.Equals("mpstopped"))
                hasInternet = true;
            else hasInternet = false;
        }
    }
}
