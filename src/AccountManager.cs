/*
 * Logs the player into the PlayFab backend and keeps a cached friend list up to date. Login first
 * tries a persisted device id. Without one, it waits for the GPGSManager social layer, tries a
 * social login if an auth code exists, and otherwise creates a device id and logs in with that.
 * After a successful social login a device id is linked to the account, so later launches take the
 * device-id path. Handlers hooked to onLoggedIn in initialise set a default nickname and load
 * friends. Two polling coroutines then fill in ratings and online times on the shared friends
 * list, and listeners hear of changes through a debounced coroutine.
 */
using System;
using System.Collections;
using System.Text;
using System.Collections.Generic;
using System.Security.Cryptography;
using UnityEngine;
using PlayFab;
using PlayFab.ClientModels;
using UnityEngine.UI;


public class AccountManager : Singleton<AccountManager> {
    private Coroutine ratingUpdateRoutine;
    private Coroutine onlineTimeUpdateRoutine;
    private Coroutine jointUpdate;

    /// <summary>
    /// The device id survives restarts under this key. Setting it to null makes hasDeviceId false,
    /// so the next login goes through the social branch again.
    /// </summary>
    private PersistedProString loggedDeviceId = new PersistedProString("akountdevajsid");

    /// <summary>
    /// Starts far in the past so the first actualiseFriends call is never throttled.
    /// </summary>
    private float lastActualiseRequest = -1000f;
    private List<PlayerFriend> friends = new List<PlayerFriend>();

    /// <summary>
    /// Must run before login completes, because both handlers are reached only through onLoggedIn.
    /// </summary>
    public void initialise()
    {
        Singleton<PlayfabManager>.Instance.onLoggedIn += generateDefaultNick;
        Singleton<PlayfabManager>.Instance.onLoggedIn += actualiseFriends;
    }

    public void generateDefaultNick()
    {
        if(!Singleton<PlayfabManager>.Instance.hasNickname())
        {
            StartCoroutine(generateDefaultNickRoutine());
        }
    }

    /// <summary>
    /// Tries generateName(0) first, then generateName(1), generateName(2) and so on while the
    /// server answers TAKEN. SUCCESS or any other result ends the loop. Each attempt yields one
    /// frame at a time until the setNickame callback sets done.
    /// </summary>
    private IEnumerator generateDefaultNickRoutine()
    {
        string nickname = NicknameGenerator.generateName(0);
        mNicknamePanelController.NicknameSettingResult result = mNicknamePanelController.NicknameSettingResult.SUCCESS;

        // There is no upper bound; i only grows while names come back TAKEN.
        for (int i = 1; ;i++)
        {
            bool done = false;

            Singleton<PlayfabManager>.Instance.setNickame(nickname, (mNicknamePanelController.NicknameSettingResult res) =>
            {
                result = res;
                done = true;
            });

            while (!done)
            {
                yield return null;
            }

            if (result == mNicknamePanelController.NicknameSettingResult.SUCCESS)
            {
                break;
            }
            else if (result == mNicknamePanelController.NicknameSettingResult.TAKEN)
            {
                nickname = NicknameGenerator.generateName(i);
            }
            else break;
        }
    }

    

    public bool isUserLoggedIn()
    {
        return Singleton<PlayfabManager>.Instance.isLoggedIn();
    }

    /// <summary>
    /// A BAN result triggers AnticheatingManager.ban before the caller's callback runs; every other
    /// result is passed straight through.
    /// </summary>
    public void tryAccountLogin(Action<LoginResult> callback)
    {
        StartCoroutine(tryAccountLoginRoutine((LoginResult result) =>
        {
            if (result == LoginResult.BAN)
            {
                Singleton<AnticheatingManager>.Instance.ban();
                callback(LoginResult.BAN);
            }
            else
            {
                callback(result);
            }
        }));
    }

    /// <summary>
    /// The callback fires later, from the PlayFab response, not when this coroutine ends; the
    /// routine only chooses which login path to take.
    /// </summary>
    public IEnumerator tryAccountLoginRoutine(Action<LoginResult> callback)
    {
        if(hasDeviceId())
        {
            Debug.Log("Login - has device id.");
            loginWithDeviceId(callback);
            
        }
        else
        {
            // The next line waits one frame at a time, with no time limit, until GPGSManager
            // reports ready.
            Debug.Log("Login - doesn't have device id.");
            while (!isSocialInitialised()) yield return null;

            if(isSocialLoggedIn())
            {
                Debug.Log("Login - try social.");
                loginWithSocial(callback);
            }
            else
            {
                Debug.Log("Login - dont try social.");
                generateDeviceId();
                loginWithDeviceId(callback);
            }
        }
        yield return null;
    }

    private bool isSocialInitialised()
    {
        return Singleton<GPGSManager>.Instance.isReady();
    }

    private bool isSocialLoggedIn()
    {
        return Singleton<GPGSManager>.Instance.hasAuthCode();
    }

    /// <summary>
    /// If the failure is not a ban, it falls back to a fresh device-id login only when there is no
    /// session and no stored id. If that fallback reports NO_CONNECTION, the new id is cleared so
    /// the next attempt tries social first. Any other failure reports NO_CONNECTION.
    /// </summary>
    private void loginWithSocial(Action<LoginResult> callback)
    {
        Singleton<PlayfabManager>.Instance.loginWithSocial((bool scs, PlayFabErrorCode msg) =>
        {
            if (scs)
            {
                callback(LoginResult.SUCCESS);
                // Runs after the caller's callback, so the caller hears of success before linking
                // finishes.
                linkWithDeviceId();
            }
            else if (msg == PlayFabErrorCode.AccountBanned)
            {
                Debug.Log("Login - BAN.");
                callback(LoginResult.BAN);
            }
            else if(!isUserLoggedIn() && !hasDeviceId())
            {
                generateDeviceId();
                loginWithDeviceId((LoginResult result) =>
                {
                    if(result == LoginResult.NO_CONNECTION)
                    {
                        loggedDeviceId.setValue(null);
                    }
                    callback(result);
                });
            }
            else
            {
                callback(LoginResult.NO_CONNECTION);

            }
        });
    }

    /// <summary>
    /// AccountBanned maps to BAN; every error other than a ban maps to NO_CONNECTION.
    /// </summary>
    private void loginWithDeviceId(Action<LoginResult> callback)
    {
        Debug.Log("Login - logging in with device id.");
        Singleton<PlayfabManager>.Instance.loginWithDevice(loggedDeviceId.getValue(), (bool scs, PlayFabErrorCode msg) =>
        {
            if (scs)
            {
                Debug.Log("Login - logging in with device id success.");
                callback(LoginResult.SUCCESS);
            }
            else if (msg == PlayFabErrorCode.AccountBanned)
            {
                Debug.Log("Login - BAN.");
                callback(LoginResult.BAN);
            }
            else
            {
                Debug.Log("Login - logging in with device id fail.");
                callback(LoginResult.NO_CONNECTION);
            }
        });
    }

    /// <summary>
    /// Reuses the existing id or makes a new one. Only an id created here is discarded if linking
    /// fails, so an id that already worked is kept.
    /// </summary>
    private void linkWithDeviceId()
    {
        bool generated = !hasDeviceId();
        generateDeviceId();
        Singleton<PlayfabManager>.Instance.linkDeviceId(loggedDeviceId.getValue(), (bool scs) =>
        {
            if (!scs && generated)
            {
                loggedDeviceId.setValue(null);
            }
        });
    }

    /// <summary>
    /// An id of two characters or fewer counts as absent.
    /// </summary>
    private bool hasDeviceId()
    {
        return loggedDeviceId.getValue() != null && loggedDeviceId.getValue().Length > 2;
    }

    /// <summary>
    /// Returns early when an id exists, so repeated calls keep the same id. A new id joins clock
    /// values, startup time, battery level, the tail ends of the device model and unique
    /// identifier, and a random non-negative int.
    /// </summary>
    private void generateDeviceId()
    {
        if(hasDeviceId())
        {
            return;
        }

        string prefix = "u";
        prefix = "a";

        loggedDeviceId.setValue(
            prefix
            + DateTime.Now.Millisecond + "-"
            + DateTime.Now.Ticks + "-"
            + (int)(Time.realtimeSinceStartup * 100000) + "@"
            + (int)(SystemInfo.batteryLevel * 100) + "#"
            + stringToIdPart(SystemInfo.deviceModel, 6) + "&"
            + stringToIdPart(SystemInfo.deviceUniqueIdentifier, 12) + "$"
            + secureRandomInt());
    }

    private int secureRandomInt()
    {
        byte[] bytes = new byte[4];
        using (RandomNumberGenerator rng = RandomNumberGenerator.Create())
        {
            rng.GetBytes(bytes);
        }
        // Masking with int.MaxValue clears the sign bit, so the value lies in 0..2147483647 and
        // never adds a minus sign to the id.
        return BitConverter.ToInt32(bytes, 0) & int.MaxValue;
    }

    /// <summary>
    /// Keeps only the last length characters. For example, "ABCDEFGHIJ" with length 6 gives
    /// "EFGHIJ", and "AB" with length 6 stays "AB". A null string, or one shorter than two
    /// characters, becomes "0".
    /// </summary>
    private string stringToIdPart(string str, int length)
    {
        if (str == null || str.Length < 2)
            return "0";
        if (str.Length > length)
            str = str.Substring(str.Length - length);
        return str;
    }

    public void linkSocial(Action<AccountLinkResult> callback)
    {
        StartCoroutine(linkSocialRoutine(callback));
    }

    /// <summary>
    /// Starts a GPGS login and waits until it is ready. If no auth code is available, it reports
    /// NO_CONNECTION at once.
    /// </summary>
    private IEnumerator linkSocialRoutine(Action<AccountLinkResult> callback)
    {
        Singleton<GPGSManager>.Instance.login(false);
        while (!isSocialInitialised()) yield return null;

        if(!isSocialLoggedIn())
        {
            callback(AccountLinkResult.NO_CONNECTION);
            yield break;
        }

        // Any result other than SUCCESS, BAN included, is reported as NO_CONNECTION.
        loginWithSocial((LoginResult res) =>
        {
            if(res == LoginResult.SUCCESS)
            {
                callback(AccountLinkResult.SUCCES);
            }
            else
            {
                callback(AccountLinkResult.NO_CONNECTION);
            }
        });
    }

    public void linkFacebookAccount(Action<FacebookLinkResult> callback)
    {
        StartCoroutine(linkFacebookRoutine(callback));
    }

    /// <summary>
    /// Turns the callback-based Facebook login into a coroutine by polling flags that the callback
    /// sets. On success the token goes to PlayfabManager, which answers the caller.
    /// </summary>
    private IEnumerator linkFacebookRoutine(Action<FacebookLinkResult> callback)
    {
        bool loggedIn = false;
        bool success = false;
        string token = null;

        Singleton<FacebookManager>.Instance.tryLogin((bool res, string tkn) =>
        {
            loggedIn = true;
            success = res;
            token = tkn;
        });

        while (!loggedIn)
            yield return null;

        if (success)
        {
            Singleton<PlayfabManager>.Instance.linkFacebookToAccount(token, callback);
        }
        else
        {
            callback(FacebookLinkResult.NO_CONNECTION);
        }
    }

    /// <summary>
    /// Calls within 0.5 s of the last request are dropped. For example, a request at 10.0 s ignores
    /// further calls until 10.5 s.
    /// </summary>
    public void actualiseFriends()
    {
        if (lastActualiseRequest + 0.5f > Time.realtimeSinceStartup)
        {
            return;
        }
        lastActualiseRequest = Time.realtimeSinceStartup;

        Singleton<PlayfabManager>.Instance.getFriendList((List<FriendInfo> res) =>
        {
            // A null response leaves the old list and the running pollers untouched.
            if (res != null)
            {
                // The list is replaced, not cleared, so anyone holding the list from getFriendList
                // keeps the previous snapshot.
                friends = new List<PlayerFriend>();
                foreach (FriendInfo i in res)
                {
                    PlayerFriend g = new PlayerFriend(i);
                    friends.Add(g);
                }

                // Restarting both pollers makes them walk the new list from index 0.
                if (ratingUpdateRoutine != null) StopCoroutine(ratingUpdateRoutine);
                ratingUpdateRoutine = StartCoroutine(playerRatingUpdateRoutine());

                if (onlineTimeUpdateRoutine != null) StopCoroutine(onlineTimeUpdateRoutine);
                onlineTimeUpdateRoutine = StartCoroutine(playerOnlineTimeUpdateRoutine());

                Singleton<GlobalCallbacksManager>.Instance.friendListUpdated();
            }
            
        });
    }

    /// <summary>
    /// Requests ratings in batches, pausing 20 s after indices 10, 19, 28 and so on. After a full
    /// pass it waits 20 minutes and starts a fresh copy of itself, storing the handle so
    /// actualiseFriends can stop it.
    /// </summary>
    private IEnumerator playerRatingUpdateRoutine()
    {
        Singleton<LoggingManager>.Instance.log("ACCMGR - Rating update started.");
        int maxUpdateSize = 10;
        for (int i = 0; i < friends.Count; i++)
        {
            Singleton<LoggingManager>.Instance.log("ACCMGR - Rating update - " + i);
            updateFriendRating(friends[i]);

            // With 25 friends, indices 0–10 go at once, 11–19 go after 20 s, and 20–24 go after
            // another 20 s.
            if (i == maxUpdateSize)
            {
                maxUpdateSize += 9;
                yield return new WaitForSecondsRealtime(20f);
            }

        }
        yield return null;
        Singleton<LoggingManager>.Instance.log("ACCMGR - Rating update ended.");

        yield return new WaitForSecondsRealtime(60f * 20f);
        ratingUpdateRoutine = StartCoroutine(playerRatingUpdateRoutine());

    }

    /// <summary>
    /// Uses the same batching as ratings but pauses 35 s between batches. It waits 3 minutes
    /// between full passes and loops forever inside one coroutine.
    /// </summary>
    private IEnumerator playerOnlineTimeUpdateRoutine()
    {
        while (true)
        {
            int maxUpdateSize = 10;
            for (int i = 0; i < friends.Count; i++)
            {
                Singleton<LoggingManager>.Instance.log("ACCMGR - Online time - " + i);
                updateFriendOnlineTime(friends[i]);

                if (i == maxUpdateSize)
                {
                    maxUpdateSize += 9;
                    yield return new WaitForSecondsRealtime(35f);
                }
            }

            yield return new WaitForSecondsRealtime(60f * 3f);
        }
        
    }

    /// <summary>
    /// Each response updates the shared friend object and schedules one debounced notification.
    /// </summary>
    private void updateFriendRating(PlayerFriend friend)
    {
        Singleton<PlayfabManager>.Instance.getUserRating(friend.getPlayfabId(), (ulong rat) =>
        {
            friend.setRating((int)rat);
            friendListJointUpdated();
        });
    }

    private void updateFriendOnlineTime(PlayerFriend friend)
    {
        Singleton<PlayfabManager>.Instance.getLastUserOnlineTime(friend.getPlayfabId(), (ulong time) =>
        {
            friend.setLastOnlineTime(time);
            friendListJointUpdated();
        });
    }

    /// <summary>
    /// Returns the live list, not a copy, and the list is swapped for a new one on every refresh.
    /// </summary>
    public List<PlayerFriend> getFriendList()
    {
        return friends;
    }

    /// <summary>
    /// Each update restarts a 2 s timer, so a burst of responses produces a single
    /// friendListUpdated call 2 s after the last response.
    /// </summary>
    private void friendListJointUpdated()
    {
        if(jointUpdate != null) StopCoroutine(jointUpdate);
        jointUpdate = StartCoroutine(friendListJointUpdateRoutine());
    }

    private IEnumerator friendListJointUpdateRoutine()
    {
        yield return new WaitForSecondsRealtime(2f);
        Singleton<GlobalCallbacksManager>.Instance.friendListUpdated();
    }

    /// <summary>
    /// Of these values, the code in this class produces only SUCCESS, NO_CONNECTION and BAN.
    /// </summary>
    public enum LoginResult
    {
        WAITING, SUCCESS, NO_ACCOUNT, INVALID_PARAMETERS, WRONG_PASSWORD, NO_CONNECTION, SKIPPED, BAN
    }

    public enum AccountLinkResult
    {
        SUCCES, NO_CONNECTION
    }

    public enum FacebookLinkResult
    {
        SUCCES, NO_CONNECTION
    }
}
