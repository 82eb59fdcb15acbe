/*
 * Wraps the PlayFab client API for login, account linking, nickname, friends, statistics,
 * referrals and multiplayer invites, several of them through named CloudScript functions. Every
 * login path stores its caller's callback in loginAction and routes into shared success and error
 * handlers. On success, onLogin requests account info and a Photon token and starts save recovery
 * and the reward check. onLoggedIn fires only once account info has arrived, and
 * isLoggedInAndReady becomes true only after the Photon token is stored. Calls whose result is
 * needed before continuing run as coroutines that poll locals set by the callbacks, and Update
 * sends an online heartbeat every minute while logged in.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using PlayFab;
using PlayFab.ClientModels;
using System;

public class PlayfabManager : Singleton<PlayfabManager> {
    /// <summary>
    /// Raised from accountInfoResult after each login, once nickname and createdTime are filled in.
    /// </summary>
    public Action onLoggedIn;

    /// <summary>
    /// This wrapper is needed because Unity's JsonUtility cannot deserialize a bare list.
    /// getMultiplayerInvites expects a JSON object with an invites array.
    /// </summary>
    [Serializable]
    public class Invitations {
        public List<Invitation> invites;
    }

    private const float UPDATE_INTERVAL = 60f;

    private string playfabId;
    public string nickname;
    private string photonToken;
    private DateTime createdTime;
    /// <summary>
    /// Holds the callback of the most recent login or registration request. Each login method
    /// overwrites it, so if two requests overlap, the shared handlers report both outcomes to the
    /// later caller.
    /// </summary>
    private Action<bool, PlayFabErrorCode> loginAction;
    private string email;
    private string password;

    /// <summary>
    /// Starting one interval in the past makes the first Update check -60 + 60 = 0 &lt;
    /// realtimeSinceStartup. The heartbeat therefore goes out on the first frame after login
    /// instead of a minute later.
    /// </summary>
    private float lastOnlineUpdate = -UPDATE_INTERVAL;

    public PlayfabManager() {}

    public void initialise() {
    }

    private void Update() {
        if (lastOnlineUpdate + UPDATE_INTERVAL < Time.realtimeSinceStartup && isLoggedIn()) {
            sendOnlineUpdate();
        }
    }

    private void sendOnlineUpdate() {
        // The time is stamped before the request, so a failed call still waits the full 60 seconds
        // before the next attempt.
        lastOnlineUpdate = Time.realtimeSinceStartup;

        ExecuteCloudScriptRequest request = new ExecuteCloudScriptRequest {
            FunctionName = "setOnline",
            FunctionParameter = new {}
        };

        PlayFabClientAPI.ExecuteCloudScript(request, (res) => {
            MonoBehaviour.print("PLAYFAB ONLINE UPDATE SUCCESFUL");
        }, OnErrorShared);
    }

    public void getLastUserOnlineTime(string playerid, Action<ulong> resultCallback) {
        // The CloudScript result is cast straight to ulong for the callback. Errors go only to
        // OnErrorShared, and resultCallback is then never called.
        PlayFabClientAPI.ExecuteCloudScript(new ExecuteCloudScriptRequest {
            FunctionName = "getOnlineTime",
            FunctionParameter = new { playerid = playerid }
        }, (res) => resultCallback((ulong)res.FunctionResult), OnErrorShared);
    }

    public void getUserRating(string playerid, Action<ulong> resultCallback) {
        // Fetches another player's Skirmish score statistic through CloudScript. As with the call
        // above, a failure never invokes resultCallback.
        PlayFabClientAPI.ExecuteCloudScript(new ExecuteCloudScriptRequest {
            FunctionName = "getPlayerStatistic",
            FunctionParameter = new { playerid = playerid, statName = "Skirmish score" },
            GeneratePlayStreamEvent = true
        }, (res) => resultCallback((ulong)res.FunctionResult), OnErrorShared);
    }

    public bool isLoggedIn() {
        return PlayFabClientAPI.IsClientLoggedIn();
    }

    public bool isLoggedInAndReady() {
        // The Photon token arrives from a separate request after login, so this can stay false for
        // a while after isLoggedIn turns true.
        return PlayFabClientAPI.IsClientLoggedIn() && photonToken != null;
    }

    public string getPlayfabId() {
        return playfabId;
    }

    public string getPhotonToken() {
        return photonToken;
    }

    public bool hasNickname() {
        // A one-character name counts as no nickname.
        return nickname != null && nickname.Length > 1;
    }

    public string getNickname() {
        return nickname;
    }

    public void setNickame(string nickname, Action<mNicknamePanelController.NicknameSettingResult> callback) {
        StartCoroutine(setNicknameRoutine(nickname, callback));
    }

    private IEnumerator setNicknameRoutine(string nickname, Action<mNicknamePanelController.NicknameSettingResult> callback) {
        Debug.Log("Settings user nickname - " + nickname);
        UpdateUserTitleDisplayNameRequest request = new UpdateUserTitleDisplayNameRequest();
        request.DisplayName = nickname;
        UpdateUserTitleDisplayNameResult result = null;
        PlayFabError error = null;

        PlayFabClientAPI.UpdateUserTitleDisplayName(request, (res) => {
            result = res;
        }, (err) => {
            error = err;
        });

        // Polls every half second of unscaled time until the display name request answers.
        while(result == null && error == null) {
            yield return new WaitForSecondsRealtime(0.5f);
        }

        if (error != null) {
            Debug.Log("Settings user nickname error " + error.Error);
            // Taken names and profane names both surface as TAKEN. Every other error,
            // InvalidPartnerResponse included, is reported as NO_CONNECTION.
            switch (error.Error) {
                case PlayFabErrorCode.NameNotAvailable: callback(mNicknamePanelController.NicknameSettingResult.TAKEN); break;
                case PlayFabErrorCode.InvalidPartnerResponse: callback(mNicknamePanelController.NicknameSettingResult.NO_CONNECTION); break;
                case PlayFabErrorCode.ProfaneDisplayName: callback(mNicknamePanelController.NicknameSettingResult.TAKEN); break;
                case PlayFabErrorCode.UsernameNotAvailable: callback(mNicknamePanelController.NicknameSettingResult.TAKEN); break;
                default: callback(mNicknamePanelController.NicknameSettingResult.NO_CONNECTION); break;
            }
        } else {
            Debug.Log("Settings user nickname success");
            // The cached nickname changes only after the server has accepted it.
            this.nickname = nickname;
            callback(mNicknamePanelController.NicknameSettingResult.SUCCESS);
        }
    }

    public void loginWithDevice(string customId, Action<bool, PlayFabErrorCode> callback) {
        Debug.Log("Logging into account with customId - " + customId);
    
        LoginWithCustomIDRequest request = new LoginWithCustomIDRequest();
        // CreateAccount makes an unknown custom ID register a new account instead of failing.
        request.CreateAccount = true;
        request.CustomId = customId;

        this.loginAction = callback;

        PlayFabClientAPI.LoginWithCustomID(request, loginSuccess, loginError);
    }

    public void linkDeviceId(string customId, Action<bool> callback) {
        // ForceLink moves the custom ID onto this account even if another account already holds
        // it. The callback only says whether the request succeeded.
        PlayFabClientAPI.LinkCustomID(new LinkCustomIDRequest() {
            CustomId = customId,
            ForceLink = true
        }, (res) => {
            callback(true);
        }, (err) => {
            callback(false);
        });
    }

    public void loginWithSocial(Action<bool, PlayFabErrorCode> callback) {

        loginAction = callback;
        Debug.Log("Logging into account with google");
        PlayFabClientAPI.LoginWithGoogleAccount(new LoginWithGoogleAccountRequest() {
            CreateAccount = true,      
            ServerAuthCode = Singleton<GPGSManager>.Instance.getAuthCode()
        }, loginSuccess, loginError);
    }

    public void loginWithEmail(string mail, string password, Action<bool, PlayFabErrorCode> loginAction) {
        LoginWithEmailAddressRequest request = new LoginWithEmailAddressRequest();
        request.Email = mail;
        request.Password = password;
        this.email = mail;
        this.password = password;

        this.loginAction = loginAction;

        PlayFabClientAPI.LoginWithEmailAddress(request, loginSuccess, loginError);
    }

    private void registerWithEmail(string mail, string password) {
        PlayFabClientAPI.RegisterPlayFabUser(new RegisterPlayFabUserRequest() {
            RequireBothUsernameAndEmail = false,
            Email = mail,
            Password = password,
        }, 
        registerSuccess, 
        loginError);
    }

    public void loginWithFacebook(string token, Action<bool, PlayFabErrorCode> loginAction) {
        LoginWithFacebookRequest request = new LoginWithFacebookRequest();
        request.AccessToken = token;
        request.CreateAccount = true;

        this.loginAction = loginAction;

        PlayFabClientAPI.LoginWithFacebook(request, loginSuccess, loginError);
    }

    public void linkFacebookToAccount(string token, Action<AccountManager.FacebookLinkResult> callback) {
        PlayFabClientAPI.LinkFacebookAccount(new LinkFacebookAccountRequest() {
            AccessToken = token,
            ForceLink = true,
        }, (result) => {
            // Friends are refreshed through AccountManager before the caller is told of success.
            Singleton<AccountManager>.Instance.actualiseFriends();
            callback(AccountManager.FacebookLinkResult.SUCCES);
        }, (err) => {
            callback(AccountManager.FacebookLinkResult.NO_CONNECTION);
        });
    }

    private void registerSuccess(RegisterPlayFabUserResult obj) {
        // Only the bool carries meaning here, since the code passed with true is always
        // EventNotFound. loginAction runs before playfabId is set, so getPlayfabId called inside
        // it still returns the earlier value.
        loginAction(true, PlayFabErrorCode.EventNotFound);
        playfabId = obj.PlayFabId;

        MonoBehaviour.print("PLAYFAB REGISTERED IN "+obj.PlayFabId);
        ToastMessageManager.showMessage("Account created");

        onLogin();
    }

    private void loginSuccess(LoginResult obj) {
        // As in registerSuccess, the caller is notified before playfabId is updated.
        loginAction(true, PlayFabErrorCode.EventNotFound);
        MonoBehaviour.print("PLAYFAB LOGGED IN "+obj.PlayFabId);

        playfabId = obj.PlayFabId;

        onLogin();
    }

    private void onLogin() {
        // The account info and Photon token requests run concurrently, and their callbacks can
        // arrive in either order. Save recovery and the reward check start at once without waiting
        // for either request.
        PlayFabClientAPI.GetAccountInfo(new GetAccountInfoRequest() { PlayFabId = playfabId }, accountInfoResult, OnPlayFabError);

        PlayFabClientAPI.GetPhotonAuthenticationToken(new GetPhotonAuthenticationTokenRequest() {
            PhotonApplicationId = "YOUR_PHOTON_APP_ID"
        }, OnPhotonAuthenticationSuccess, OnPlayFabError);

        Singleton<GameSavingManager>.Instance.doRecover();

        Singleton<PlayerRewardingManager>.Instance.checkForRewards();
    }

    private void accountInfoResult(GetAccountInfoResult obj) {
        MonoBehaviour.print("logged username - "+obj.AccountInfo.TitleInfo.DisplayName);
        createdTime = obj.AccountInfo.Created;
        nickname = obj.AccountInfo.TitleInfo.DisplayName;

        // accountInfoResult invokes onLoggedIn only when something has subscribed;
        // NotificationsManager subscribes in its initialise.
        if (onLoggedIn != null) onLoggedIn();
    }

    public DateTime getCreatedTime() {
        return createdTime;
    }

    private void OnPlayFabError(PlayFabError obj) {
        // Failures of the account info or Photon token requests are turned into a thrown Exception
        // carrying the PlayFab message.
        throw new Exception(obj.ErrorMessage);
    }

    private void OnPhotonAuthenticationSuccess(PlayFab.ClientModels.GetPhotonAuthenticationTokenResult obj) {

        MonoBehaviour.print("PHOTON TOKEN RECEIVED");
        photonToken = obj.PhotonCustomAuthenticationToken;
    }

    private void loginError(PlayFabError obj) {
        // Passes the PlayFab error code so callers can tell failure causes apart. playfabId and
        // the other login fields stay as they were.
        loginAction(false, obj.Error);
        MonoBehaviour.print("PLAYFAB LOGIN FAILED "+ obj.ErrorMessage);
    }

    public void registerReferral(string inviterId, string advertisingId) {
        ExecuteCloudScriptRequest request = new ExecuteCloudScriptRequest {
            FunctionName = "registerReferral", 
            FunctionParameter = new { inviterId = inviterId, advertisingId = advertisingId },
            GeneratePlayStreamEvent = true
        };
        // The success result is ignored and failures are only printed.
        PlayFabClientAPI.ExecuteCloudScript(request, (res) => {}, OnErrorShared);
    }

    public void getReferredCount(Action<int> resultCallback) {
        // The CloudScript result must be a string holding an integer. Otherwise the as cast yields
        // null or the text is not a number, and Int32.Parse throws inside the callback.
        PlayFabClientAPI.ExecuteCloudScript(new ExecuteCloudScriptRequest {
            FunctionName = "getReferredCount"
        }, (res) => resultCallback(Int32.Parse(res.FunctionResult as string)), OnErrorShared);
    }

    public void getFriendList(Action<List<FriendInfo>> callback) {
        StartCoroutine(getFriendsRoutine(callback));
    }

    private IEnumerator getFriendsRoutine(Action<List<FriendInfo>> callback) {
        GetFriendsListRequest request = new GetFriendsListRequest();
        request.IncludeFacebookFriends = true;
        request.IncludeSteamFriends = false;

        GetFriendsListResult result = null;
        PlayFabError error = null;

        PlayFabClientAPI.GetFriendsList(request, (res) => {
            result = res;   
        }, (err) => {
            error = err;
        });

        // Polls every 0.2 seconds. The callback receives null on any error and the friend list
        // otherwise, so callers must handle null.
        while (result == null && error == null) {
            yield return new WaitForSecondsRealtime(0.2f);
        }

        if (error != null) {
            callback(null);
        } else {
            callback(result.Friends);
        }
    }

    public void addFriend(string id, Action<bool> callback) {
        PlayFabClientAPI.AddFriend(new AddFriendRequest {
            FriendPlayFabId = id
        }, (result) => {
            callback(true);
        }, (error) => {
            callback(false);
        });
    }

    public void getMultiplayerInvites(Action<List<Invitation>> resultCallback) {
        PlayFabClientAPI.ExecuteCloudScript(new ExecuteCloudScriptRequest {
            FunctionName = "getMultiplayerInvites",
            FunctionParameter = new {}
        }, (response) => {
            // FunctionResult is read as a JSON string and unwrapped through Invitations to reach
            // the invites list.
            resultCallback(JsonUtility.FromJson<Invitations>((string)response.FunctionResult).invites);
        }, OnErrorShared);
    }

    public void invitePlayerToMultiMatch(string invitedId, int levelid, string roomName) {
        PlayFabClientAPI.ExecuteCloudScript(new ExecuteCloudScriptRequest {
            FunctionName = "inviteToMultiplayerMatch",
            FunctionParameter = new { invitedId = invitedId, levelid = levelid, roomName = roomName },
            GeneratePlayStreamEvent = true
        }, inviteResponse, OnErrorShared);
    }

    private void inviteResponse(ExecuteCloudScriptResult obj) {
    }

    private void OnErrorShared(PlayFabError obj) {
        MonoBehaviour.print("Tak se to dojebalo - "+obj.ErrorDetails+" - "+obj.ErrorMessage);
    }

    public void setStatistic(string name, int value, Action successCallback = null) {
        // Does nothing when not logged in. successCallback, when given, runs only after the server
        // accepts the value.
        if (isLoggedIn()) {
            UpdatePlayerStatisticsRequest request = new UpdatePlayerStatisticsRequest();
            request.Statistics = new List<StatisticUpdate>();
            StatisticUpdate update = new StatisticUpdate();
            update.StatisticName = name;
            update.Value = value;
            request.Statistics.Add(update);
            PlayFabClientAPI.UpdatePlayerStatistics(request, (result) => {
                if (successCallback != null) successCallback();
            }, null);
        }
    }

    public void findPlayers(string query, Action<UserAccountInfo> callback) {
        StartCoroutine(findPlayersRoutine(query, callback));
    }

    private IEnumerator findPlayersRoutine(string query, Action<UserAccountInfo> callback) {
        UserAccountInfo foundPlayer = null;
        bool done = false;

        // Looks up one account by exact title display name. The done flag lets the coroutine
        // finish on either outcome, and the callback receives null both when nothing matched and
        // when the request failed.
        PlayFabClientAPI.GetAccountInfo(new GetAccountInfoRequest() {
            TitleDisplayName = query,
        }, res => {
            foundPlayer = res.AccountInfo;
            done = true;
        }, err => {
            done = true;
        });

        while(!done) {
            yield return new WaitForSecondsRealtime(0.1f);
        }

        callback(foundPlayer);
    }

    public void banYourself() {
        // Calls the stopUser CloudScript function for the current player with a fixed reason, and
        // ignores the result.
        PlayFabClientAPI.ExecuteCloudScript(new ExecuteCloudScriptRequest() {
            FunctionName = "stopUser",
            FunctionParameter = new {
                reason = "cheating is not cool."
            }
        }, result => {}, OnErrorShared);
    }
}
