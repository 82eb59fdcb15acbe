// Stand-in for the PlayFab title (the game server): accounts kept in memory and in PlayFabTitle.json in the data folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json;
using PlayFab.ClientModels;

namespace PlayFab
{
    public class PlayFabAccount
    {
        public class Invite
        {
            public int levelId;
            public string inviter;
            public string inviterNickname;
            public string roomId;
            public DateTime sent;
        }

        public string PlayFabId;
        public List<string> CustomIds = new List<string>();
        public string GooglePlayerId;
        public string FacebookId;
        public DateTime Created;
        public DateTime LastOnline;
        public string DisplayName;
        public bool Banned;
        public uint DataVersion;
        public Dictionary<string, UserDataRecord> Data = new Dictionary<string, UserDataRecord>();
        public List<string> Friends = new List<string>();
        public Dictionary<string, int> Statistics = new Dictionary<string, int>();
        public string ReferredBy;
        public int ReferredCount;
        public List<Invite> Invites = new List<Invite>();
    }

    public static class PlayFabTitle
    {
        private static Dictionary<string, PlayFabAccount> accounts;

        public static string FilePath
        {
            get { return Path.Combine(UnityEngine.Application.persistentDataPath, "PlayFabTitle.json"); }
        }

        public static Dictionary<string, PlayFabAccount> Accounts
        {
            get
            {
                if (accounts == null)
                {
                    accounts = File.Exists(FilePath)
                        ? JsonConvert.DeserializeObject<Dictionary<string, PlayFabAccount>>(File.ReadAllText(FilePath))
                        : new Dictionary<string, PlayFabAccount>();
                }
                return accounts;
            }
        }

        public static void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
            File.WriteAllText(FilePath, JsonConvert.SerializeObject(Accounts, Formatting.Indented));
        }

        public static void Reset()
        {
            accounts = null;
            PlayFabClientAPI.session = null;
        }

        public static PlayFabAccount Find(string playFabId)
        {
            PlayFabAccount account;
            return playFabId != null && Accounts.TryGetValue(playFabId, out account) ? account : null;
        }

        public static PlayFabAccount FindByCustomId(string customId)
        {
            foreach (PlayFabAccount account in Accounts.Values)
            {
                if (account.CustomIds.Contains(customId)) return account;
            }
            return null;
        }

        public static PlayFabAccount FindByName(string name)
        {
            foreach (PlayFabAccount account in Accounts.Values)
            {
                if (name != null && string.Equals(account.DisplayName, name, StringComparison.OrdinalIgnoreCase)) return account;
            }
            return null;
        }

        public static PlayFabAccount Create(string customId, string googlePlayerId = null)
        {
            PlayFabAccount account = new PlayFabAccount();
            // The PlayFabId is the first 8 bytes of a SHA-256 of the custom id, or of "google"
            // plus the Google id, written as 16 hex digits, so the same id always maps to the same
            // account; the PlayFab service assigns its own ids instead.
            account.PlayFabId = Hash(customId ?? "google" + googlePlayerId);
            if (customId != null) account.CustomIds.Add(customId);
            account.GooglePlayerId = googlePlayerId;
            account.Created = DateTime.UtcNow;
            account.LastOnline = account.Created;
            Accounts[account.PlayFabId] = account;
            return account;
        }

        public static string Hash(string text)
        {
            return Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(text)), 0, 8);
        }
    }
}
