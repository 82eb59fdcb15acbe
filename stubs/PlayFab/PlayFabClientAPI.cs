// Stand-in for the PlayFab client API: answers from the in-memory title (PlayFabTitle); callbacks come on the next frame.
// Google and Facebook sign-ins are checked with their stand-ins (the player of a server auth code, the user of a token).
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using PlayFab.ClientModels;

namespace PlayFab
{
    public static class PlayFabClientAPI
    {
        private class Failure : Exception
        {
            public PlayFabErrorCode code;

            public Failure(PlayFabErrorCode code, string message) : base(message)
            {
                this.code = code;
            }
        }

        internal static string session;

        public static bool IsClientLoggedIn()
        {
            return session != null;
        }

        private static PlayFabAccount me()
        {
            PlayFabAccount account = PlayFabTitle.Find(session);
            if (account == null) throw new Failure(PlayFabErrorCode.NotAuthenticated, "Must be logged in to call this method");
            return account;
        }

        private static PlayFabAccount other(string playFabId)
        {
            PlayFabAccount account = PlayFabTitle.Find(playFabId);
            if (account == null) throw new Failure(PlayFabErrorCode.AccountNotFound, "User not found");
            return account;
        }

        private static void send<T>(Func<T> work, Action<T> resultCallback, Action<PlayFabError> errorCallback)
        {
            UnityEngine.Headless.Post(() =>
            {
                T result;
                try
                {
                    result = work();
                }
                catch (Failure e)
                {
                    if (errorCallback != null) errorCallback(new PlayFabError { Error = e.code, ErrorMessage = e.Message });
                    return;
                }
                if (resultCallback != null) resultCallback(result);
            });
        }

        /// <summary>
        /// Fails on the next frame with ServiceUnavailable and never reaches the title, so email,
        /// Facebook and registration calls always fail in this stub, while the SDK sends them to
        /// the PlayFab service.
        /// </summary>
        private static void unavailable<T>(Action<T> resultCallback, Action<PlayFabError> errorCallback)
        {
            send<T>(() => throw new Failure(PlayFabErrorCode.ServiceUnavailable, "not available in this build"), resultCallback, errorCallback);
        }

        private static LoginResult login(PlayFabAccount account, bool created)
        {
            if (account.Banned) throw new Failure(PlayFabErrorCode.AccountBanned, "The account making this request is currently banned");
            session = account.PlayFabId;
            PlayFabTitle.Save();
            return new LoginResult { PlayFabId = account.PlayFabId, NewlyCreated = created, SessionTicket = PlayFabTitle.Hash("session" + account.PlayFabId) };
        }

        public static void LoginWithCustomID(LoginWithCustomIDRequest request, Action<LoginResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            send(() =>
            {
                PlayFabAccount account = PlayFabTitle.FindByCustomId(request.CustomId);
                if (account != null) return login(account, false);
                if (request.CreateAccount != true) throw new Failure(PlayFabErrorCode.AccountNotFound, "User not found");
                return login(PlayFabTitle.Create(request.CustomId), true);
            }, resultCallback, errorCallback);
        }

        public static void LoginWithGoogleAccount(LoginWithGoogleAccountRequest request, Action<LoginResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            send(() =>
            {
                string player = GooglePlayGames.PlayGamesPlatform.PlayerOfAuthCode(request.ServerAuthCode);
                if (player == null) throw new Failure(PlayFabErrorCode.InvalidPartnerResponse, "Invalid Google server auth code");
                PlayFabAccount account = PlayFabTitle.Accounts.Values.FirstOrDefault(a => a.GooglePlayerId == player);
                if (account != null) return login(account, false);
                if (request.CreateAccount != true) throw new Failure(PlayFabErrorCode.AccountNotFound, "User not found");
                return login(PlayFabTitle.Create(null, player), true);
            }, resultCallback, errorCallback);
        }

        public static void LoginWithEmailAddress(LoginWithEmailAddressRequest request, Action<LoginResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            unavailable(resultCallback, errorCallback);
        }

        public static void LoginWithFacebook(LoginWithFacebookRequest request, Action<LoginResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            unavailable(resultCallback, errorCallback);
        }

        public static void RegisterPlayFabUser(RegisterPlayFabUserRequest request, Action<RegisterPlayFabUserResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            unavailable(resultCallback, errorCallback);
        }

        public static void LinkFacebookAccount(LinkFacebookAccountRequest request, Action<LinkFacebookAccountResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            send(() =>
            {
                PlayFabAccount account = me();
                string facebookId = Facebook.Unity.FB.UserOfToken(request.AccessToken);
                if (facebookId == null) throw new Failure(PlayFabErrorCode.InvalidPartnerResponse, "Invalid Facebook access token");
                PlayFabAccount holder = PlayFabTitle.Accounts.Values.FirstOrDefault(a => a.FacebookId == facebookId);
                if (holder != null && holder != account)
                {
                    if (request.ForceLink != true) throw new Failure(PlayFabErrorCode.LinkedIdentifierAlreadyClaimed, "Facebook account is linked to another account");
                    holder.FacebookId = null;
                }
                account.FacebookId = facebookId;
                PlayFabTitle.Save();
                return new LinkFacebookAccountResult();
            }, resultCallback, errorCallback);
        }

        public static void LinkCustomID(LinkCustomIDRequest request, Action<LinkCustomIDResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            send(() =>
            {
                PlayFabAccount account = me();
                PlayFabAccount holder = PlayFabTitle.FindByCustomId(request.CustomId);
                if (holder != null && holder != account)
                {
                    if (request.ForceLink != true) throw new Failure(PlayFabErrorCode.LinkedIdentifierAlreadyClaimed, "Custom ID is linked to another account");
                    holder.CustomIds.Remove(request.CustomId);
                }
                if (holder != account) account.CustomIds.Add(request.CustomId);
                PlayFabTitle.Save();
                return new LinkCustomIDResult();
            }, resultCallback, errorCallback);
        }

        public static void GetAccountInfo(GetAccountInfoRequest request, Action<GetAccountInfoResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            send(() =>
            {
                PlayFabAccount account = me();
                if (request.PlayFabId != null) account = other(request.PlayFabId);
                else if (request.TitleDisplayName != null) account = PlayFabTitle.FindByName(request.TitleDisplayName);
                if (account == null) throw new Failure(PlayFabErrorCode.AccountNotFound, "User not found");
                return new GetAccountInfoResult { AccountInfo = new UserAccountInfo {
                    PlayFabId = account.PlayFabId, Created = account.Created, TitleInfo = new UserTitleInfo { DisplayName = account.DisplayName } } };
            }, resultCallback, errorCallback);
        }

        public static void GetPhotonAuthenticationToken(GetPhotonAuthenticationTokenRequest request, Action<GetPhotonAuthenticationTokenResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            send(() => new GetPhotonAuthenticationTokenResult {
                PhotonCustomAuthenticationToken = PlayFabTitle.Hash("photon" + me().PlayFabId + request.PhotonApplicationId) }, resultCallback, errorCallback);
        }

        public static void UpdateUserTitleDisplayName(UpdateUserTitleDisplayNameRequest request, Action<UpdateUserTitleDisplayNameResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            send(() =>
            {
                PlayFabAccount account = me();
                // Only a clash with another account's name is checked here, while the PlayFab
                // service also rejects names outside its length limits and names it finds profane.
                PlayFabAccount holder = PlayFabTitle.FindByName(request.DisplayName);
                if (holder != null && holder != account) throw new Failure(PlayFabErrorCode.NameNotAvailable, "Name not available");
                account.DisplayName = request.DisplayName;
                PlayFabTitle.Save();
                return new UpdateUserTitleDisplayNameResult { DisplayName = account.DisplayName };
            }, resultCallback, errorCallback);
        }

        public static void GetUserData(GetUserDataRequest request, Action<GetUserDataResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            send(() =>
            {
                PlayFabAccount account = me();
                Dictionary<string, UserDataRecord> data = new Dictionary<string, UserDataRecord>();
                foreach (KeyValuePair<string, UserDataRecord> entry in account.Data)
                {
                    if (request.Keys == null || request.Keys.Contains(entry.Key))
                        data[entry.Key] = new UserDataRecord { Value = entry.Value.Value, LastUpdated = entry.Value.LastUpdated };
                }
                return new GetUserDataResult { Data = data, DataVersion = account.DataVersion };
            }, resultCallback, errorCallback);
        }

        public static void UpdateUserData(UpdateUserDataRequest request, Action<UpdateUserDataResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            send(() =>
            {
                PlayFabAccount account = me();
                foreach (KeyValuePair<string, string> entry in request.Data)
                {
                    if (entry.Value == null) account.Data.Remove(entry.Key);
                    else account.Data[entry.Key] = new UserDataRecord { Value = entry.Value, LastUpdated = DateTime.UtcNow };
                }
                account.DataVersion++;
                PlayFabTitle.Save();
                return new UpdateUserDataResult { DataVersion = account.DataVersion };
            }, resultCallback, errorCallback);
        }

        public static void GetFriendsList(GetFriendsListRequest request, Action<GetFriendsListResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            send(() =>
            {
                List<FriendInfo> friends = new List<FriendInfo>();
                foreach (string id in me().Friends)
                {
                    PlayFabAccount friend = PlayFabTitle.Find(id);
                    if (friend != null) friends.Add(new FriendInfo { FriendPlayFabId = friend.PlayFabId, TitleDisplayName = friend.DisplayName,
                        FacebookInfo = friend.FacebookId == null ? null : new UserFacebookInfo { FacebookId = friend.FacebookId } });
                }
                return new GetFriendsListResult { Friends = friends };
            }, resultCallback, errorCallback);
        }

        public static void AddFriend(AddFriendRequest request, Action<AddFriendResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            send(() =>
            {
                PlayFabAccount account = me();
                PlayFabAccount friend = other(request.FriendPlayFabId);
                if (account.Friends.Contains(friend.PlayFabId)) throw new Failure(PlayFabErrorCode.UsersAlreadyFriends, "Users are already friends");
                account.Friends.Add(friend.PlayFabId);
                PlayFabTitle.Save();
                return new AddFriendResult { Created = true };
            }, resultCallback, errorCallback);
        }

        public static void UpdatePlayerStatistics(UpdatePlayerStatisticsRequest request, Action<UpdatePlayerStatisticsResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            send(() =>
            {
                PlayFabAccount account = me();
                // Each value simply overwrites the stored one, and client posting is always
                // allowed here, while the service applies each statistic's aggregation method and
                // lets clients post only when the title allows it.
                foreach (StatisticUpdate update in request.Statistics) account.Statistics[update.StatisticName] = update.Value;
                PlayFabTitle.Save();
                return new UpdatePlayerStatisticsResult();
            }, resultCallback, errorCallback);
        }

        public static void ExecuteCloudScript(ExecuteCloudScriptRequest request, Action<ExecuteCloudScriptResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            send(() => new ExecuteCloudScriptResult { FunctionName = request.FunctionName, FunctionResult = cloudScript(request.FunctionName,
                request.FunctionParameter == null ? new JObject() : JObject.FromObject(request.FunctionParameter)) }, resultCallback, errorCallback);
        }

        /// <summary>
        /// No script is run, because the function names are handled here. An unknown name gives a
        /// null result rather than an error, while the service reports an unknown function in the
        /// result's Error field.
        /// </summary>
        private static object cloudScript(string name, JObject args)
        {
            PlayFabAccount account = me();
            DateTime now = DateTime.UtcNow;
            switch (name)
            {
                case "setOnline":
                    account.LastOnline = now;
                    break;
                case "getOnlineTime":
                    return (ulong)Math.Max(0, (now - other((string)args["playerid"]).LastOnline).TotalMilliseconds);
                case "getPlayerStatistic":
                    int value;
                    other((string)args["playerid"]).Statistics.TryGetValue((string)args["statName"], out value);
                    return (ulong)Math.Max(0, value);
                case "registerReferral":
                    PlayFabAccount inviter = PlayFabTitle.Find((string)args["inviterId"]);
                    if (account.ReferredBy != null || inviter == null || inviter == account) return null;
                    account.ReferredBy = inviter.PlayFabId;
                    inviter.ReferredCount++;
                    break;
                case "getReferredCount":
                    return account.ReferredCount.ToString();
                case "getMultiplayerInvites":
                    account.Invites.RemoveAll(i => now - i.sent > TimeSpan.FromMinutes(5));
                    return JsonConvert.SerializeObject(new { invites = account.Invites.Select(i => new { i.levelId, i.inviter, i.inviterNickname, i.roomId }) });
                case "inviteToMultiplayerMatch":
                    other((string)args["invitedId"]).Invites.Add(new PlayFabAccount.Invite {
                        levelId = (int)args["levelid"], inviter = account.PlayFabId, inviterNickname = account.DisplayName, roomId = (string)args["roomName"], sent = now });
                    break;
                case "stopUser":
                    account.Banned = true;
                    break;
                default:
                    return null;
            }
            PlayFabTitle.Save();
            return null;
        }
    }
}
