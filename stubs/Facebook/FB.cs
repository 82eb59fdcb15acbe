// Stand-in for the Facebook SDK (Facebook.Unity): init succeeds; login signs in the device's one
// local user (an id named after this machine) with an access token computed for it, which the PlayFab
// stand-in checks; a share completes without a post id, invites complete; Graph API calls answer "not available".
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

namespace Facebook.Unity
{
    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public enum HttpMethod
    {
        GET
    }

    public class AccessToken
    {
        public static AccessToken CurrentAccessToken { get; internal set; }
        public string TokenString { get; internal set; }
    }

    public interface IResult
    {
        string Error { get; }
        bool Cancelled { get; }
    }

    public interface ILoginResult : IResult
    {
        AccessToken AccessToken { get; }
    }

    public interface IGraphResult : IResult
    {
        Texture2D Texture { get; }
    }

    public interface IShareResult : IResult
    {
        string PostId { get; }
    }

    public interface IAppInviteResult : IResult
    {
    }

    internal class FacebookResult : ILoginResult, IGraphResult, IShareResult, IAppInviteResult
    {
        public string Error { get; set; }
        public bool Cancelled { get; set; }
        public AccessToken AccessToken { get; set; }
        public Texture2D Texture { get { return null; } }
        public string PostId { get { return null; } }
    }

    public static class FB
    {
        public static bool IsInitialized { get; private set; }
        private static readonly string userId = "fb-" + Environment.MachineName;

        public static bool IsLoggedIn { get { return AccessToken.CurrentAccessToken != null; } }

        /// <summary>
        /// This stub takes no callbacks and only sets IsInitialized on a later posted frame,
        /// whereas the SDK's Init accepts init-complete and hide-Unity callbacks.
        /// </summary>
        public static void Init()
        {
            Headless.Post(() => IsInitialized = true);
        }

        /// <summary>
        /// Does nothing here, whereas the SDK logs an app activation event.
        /// </summary>
        public static void ActivateApp()
        {
        }

        public static void LogOut()
        {
            AccessToken.CurrentAccessToken = null;
        }

        public static void LogInWithReadPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
        {
            // This stub never shows a dialog, fails or is cancelled: any permissions yield a token
            // at once.
            AccessToken.CurrentAccessToken = new AccessToken { TokenString = Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(userId + ":" + string.Join(",", permissions)))) };
            answer(callback, new FacebookResult { AccessToken = AccessToken.CurrentAccessToken });
        }

        /// <summary>The user a token was issued to, while it is valid (as Facebook answers PlayFab).</summary>
        internal static string UserOfToken(string accessToken)
        {
            return accessToken != null && accessToken == AccessToken.CurrentAccessToken?.TokenString ? userId : null;
        }

        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback)
        {
            answer(callback, new FacebookResult { Error = "not available" });
        }

        public static void ShareLink(Uri contentURL, string contentTitle = "", string contentDescription = "", Uri photoURL = null, FacebookDelegate<IShareResult> callback = null)
        {
            answer(callback, new FacebookResult());
        }

        internal static void answer<T>(FacebookDelegate<T> callback, T result) where T : IResult
        {
            if (callback != null)
                Headless.Post(() => callback(result));
        }

        public static class Mobile
        {
            public static void AppInvite(Uri appLinkUrl, Uri previewImageUrl = null, FacebookDelegate<IAppInviteResult> callback = null)
            {
                answer(callback, new FacebookResult());
            }
        }
    }
}
