// Stand-in for the PlayFab client SDK's request and result models: only the classes and fields the game uses.
using System;
using System.Collections.Generic;

namespace PlayFab
{
    /// <summary>
    /// Only these codes are listed here, numbered by their position, while the SDK's
    /// PlayFabErrorCode has many more codes with fixed numbers, so a cast to int gives different
    /// values.
    /// </summary>
    public enum PlayFabErrorCode
    {
        EventNotFound,
        AccountBanned,
        AccountNotFound,
        NameNotAvailable,
        ProfaneDisplayName,
        UsernameNotAvailable,
        InvalidPartnerResponse,
        NotAuthenticated,
        ServiceUnavailable,
        UsersAlreadyFriends,
        LinkedIdentifierAlreadyClaimed
    }

    /// <summary>
    /// Holds only three fields in this stub, while the SDK's PlayFabError also carries the HTTP
    /// code and status and offers GenerateErrorReport.
    /// </summary>
    public class PlayFabError
    {
        public PlayFabErrorCode Error;
        public string ErrorMessage;
        public Dictionary<string, List<string>> ErrorDetails;
    }

    /// <summary>
    /// Declared in the PlayFab namespace here, while the SDK defines UserAccountInfo in
    /// PlayFab.ClientModels.
    /// </summary>
    public class UserAccountInfo
    {
        public string PlayFabId;
        public DateTime Created;
        public ClientModels.UserTitleInfo TitleInfo;
    }
}

namespace PlayFab.ClientModels
{
    public class UserTitleInfo
    {
        public string DisplayName;
    }

    public class LoginResult
    {
        public string PlayFabId;
        public bool NewlyCreated;
        public string SessionTicket;
    }

    public class LoginWithCustomIDRequest
    {
        public bool? CreateAccount;
        public string CustomId;
    }

    public class LoginWithGoogleAccountRequest
    {
        public bool? CreateAccount;
        public string ServerAuthCode;
    }

    public class LoginWithEmailAddressRequest
    {
        public string Email;
        public string Password;
    }

    public class LoginWithFacebookRequest
    {
        public string AccessToken;
        public bool? CreateAccount;
    }

    public class RegisterPlayFabUserRequest
    {
        public bool? RequireBothUsernameAndEmail;
        public string Email;
        public string Password;
    }

    public class RegisterPlayFabUserResult
    {
        public string PlayFabId;
    }

    public class LinkCustomIDRequest
    {
        public string CustomId;
        public bool? ForceLink;
    }

    public class LinkCustomIDResult
    {
    }

    public class LinkFacebookAccountRequest
    {
        public string AccessToken;
        public bool? ForceLink;
    }

    public class LinkFacebookAccountResult
    {
    }

    public class GetAccountInfoRequest
    {
        public string PlayFabId;
        public string TitleDisplayName;
    }

    public class GetAccountInfoResult
    {
        public UserAccountInfo AccountInfo;
    }

    public class GetPhotonAuthenticationTokenRequest
    {
        public string PhotonApplicationId;
    }

    public class GetPhotonAuthenticationTokenResult
    {
        public string PhotonCustomAuthenticationToken;
    }

    public class UpdateUserTitleDisplayNameRequest
    {
        public string DisplayName;
    }

    public class UpdateUserTitleDisplayNameResult
    {
        public string DisplayName;
    }

    public class UserFacebookInfo
    {
        public string FacebookId;
        public string FullName;
    }

    public class FriendInfo
    {
        public string FriendPlayFabId;
        public string TitleDisplayName;
        public UserFacebookInfo FacebookInfo;
    }

    public class GetFriendsListRequest
    {
        public bool? IncludeFacebookFriends;
        public bool? IncludeSteamFriends;
    }

    public class GetFriendsListResult
    {
        public List<FriendInfo> Friends;
    }

    public class AddFriendRequest
    {
        public string FriendPlayFabId;
    }

    public class AddFriendResult
    {
        public bool Created;
    }

    public class StatisticUpdate
    {
        public string StatisticName;
        public int Value;
    }

    public class UpdatePlayerStatisticsRequest
    {
        public List<StatisticUpdate> Statistics;
    }

    public class UpdatePlayerStatisticsResult
    {
    }

    public class UserDataRecord
    {
        public string Value;
        public DateTime LastUpdated;
    }

    public class GetUserDataRequest
    {
        public List<string> Keys;
    }

    public class GetUserDataResult
    {
        public Dictionary<string, UserDataRecord> Data;
        public uint DataVersion;
    }

    public class UpdateUserDataRequest
    {
        public Dictionary<string, string> Data;
    }

    public class UpdateUserDataResult
    {
        public uint DataVersion;
    }

    public class ExecuteCloudScriptRequest
    {
        public string FunctionName;
        public object FunctionParameter;
        public bool? GeneratePlayStreamEvent;
    }

    public class ExecuteCloudScriptResult
    {
        public string FunctionName;
        public object FunctionResult;
    }
}
