// Stand-in for the Unity engine's Social API and Game Center: the active platform is Google Play Games
// (as its Activate makes it), so the local user is the Google player; a progress report made while signed
// in is recorded in Reported and answered true.
using System;
using System.Collections.Generic;
using GooglePlayGames;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
    public static class Social
    {
        public static ILocalUser localUser { get; } = new LocalUser();
        public static readonly List<(string id, double progress)> Reported = new List<(string, double)>();

        public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            bool signedIn = localUser.authenticated;
            if (signedIn) Reported.Add((achievementID, progress));
            Headless.Post(() => callback(signedIn));
        }

        class LocalUser : ILocalUser
        {
            public string id { get { return PlayGamesPlatform.Instance.player ?? "0"; } }
            public string userName { get { return ""; } }
            public bool authenticated { get { return PlayGamesPlatform.Instance.IsAuthenticated(); } }

            public void Authenticate(Action<bool> callback)
            {
                PlayGamesPlatform.Instance.Authenticate(callback, false);
            }
        }
    }
}

namespace UnityEngine.SocialPlatforms
{
    public interface IUserProfile
    {
        string id { get; }
        string userName { get; }
    }

    public interface ILocalUser : IUserProfile
    {
        bool authenticated { get; }
        void Authenticate(Action<bool> callback);
    }
}

namespace UnityEngine.SocialPlatforms.GameCenter
{
    public class GameCenterPlatform
    {
        public static void ShowDefaultAchievementCompletionBanner(bool value) { }
    }
}
