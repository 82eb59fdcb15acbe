// Stand-in for Google Play Games (GooglePlayGames, GooglePlayGames.BasicApi): the device's one local
// player (the setting GOOGLE_PLAYER_ID, by default one named after this machine) signs in on the next
// frame and gets a server auth code, which the PlayFab stand-in exchanges for that player.
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using GooglePlayGames.BasicApi;
using UnityEngine;

namespace GooglePlayGames.BasicApi
{
    public class PlayGamesClientConfiguration
    {
        public class Builder
        {
            public Builder RequestServerAuthCode(bool forceRefresh)
            {
                return this;
            }

            public Builder RequestIdToken()
            {
                return this;
            }

            public PlayGamesClientConfiguration Build()
            {
                return new PlayGamesClientConfiguration();
            }
        }
    }
}

namespace GooglePlayGames
{
    public class PlayGamesPlatform
    {
        public static bool DebugLogEnabled { get; set; }
        public static PlayGamesPlatform Instance { get; } = new PlayGamesPlatform();
        private static readonly Dictionary<string, string> authCodes = new Dictionary<string, string>();
        internal string player;

        /// <summary>The Google player on this device; a test sets null to make sign-in fail.</summary>
        public static string LocalPlayerId { get; set; }

        static PlayGamesPlatform()
        {
            Reset();
        }

        public static void Reset()
        {
            Instance.player = null;
            LocalPlayerId = Environment.GetEnvironmentVariable("GOOGLE_PLAYER_ID") ?? "g-" + Environment.MachineName;
        }

        internal static string PlayerOfAuthCode(string code)
        {
            string id;
            return code != null && authCodes.TryGetValue(code, out id) ? id : null;
        }

        public static void InitializeInstance(PlayGamesClientConfiguration configuration)
        {
        }

        public static PlayGamesPlatform Activate()
        {
            return Instance;
        }

        public bool IsAuthenticated()
        {
            return player != null;
        }

        public void Authenticate(Action<bool> callback, bool silent)
        {
            Headless.Post(() =>
            {
                player = LocalPlayerId;
                callback(player != null);
            });
        }

        public string GetServerAuthCode()
        {
            if (player == null) return null;
            string code = "4/" + Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes("google" + player)), 0, 12);
            authCodes[code] = player;
            return code;
        }

        public void SignOut()
        {
            player = null;
        }
    }
}
