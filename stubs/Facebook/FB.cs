// Stand-in for the Facebook SDK (Facebook.Unity): init succeeds, nobody is ever logged in,
// login, share and invite come back cancelled, and Graph API calls answer "not available".
using System;
using System.Collections.Generic;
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
        public string TokenString { get; private set; }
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
        public AccessToken AccessToken { get { return null; } }
        public Texture2D Texture { get { return null; } }
        public string PostId { get { return null; } }
    }

    public static class FB
    {
        public static bool IsInitialized { get; private set; }
        public static bool IsLoggedIn { get { return false; } }
        public static string ClientToken { get { return string.Empty; } }

        public static void Init()
        {
            Headless.Post(() => IsInitialized = true);
        }

        public static void ActivateApp()
        {
        }

        public static void LogOut()
        {
        }

        public static void LogInWithReadPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
        {
            answer(callback, new FacebookResult { Cancelled = true });
        }

        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback)
        {
            answer(callback, new FacebookResult { Error = "not available" });
        }

        public static void ShareLink(Uri contentURL, string contentTitle = "", string contentDescription = "", Uri photoURL = null, FacebookDelegate<IShareResult> callback = null)
        {
            answer(callback, new FacebookResult { Cancelled = true });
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
                answer(callback, new FacebookResult { Cancelled = true });
            }
        }
    }
}
