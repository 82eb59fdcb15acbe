// Stand-in for Firebase Remote Config (Firebase.RemoteConfig): there is no server; a fetch reads the
// values of RemoteConfig.json in the data folder (a JSON object, key to value) and succeeds, or fails
// when there is no such file. ActivateFetched makes the fetched values current; other keys answer the
// defaults set (a test may add more).
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace Firebase.RemoteConfig
{
    public enum LastFetchStatus
    {
        Success,
        Failure,
        Pending
    }

    public enum FetchFailureReason
    {
        Error
    }

    public class ConfigInfo
    {
        public LastFetchStatus LastFetchStatus { get; internal set; }
        public FetchFailureReason LastFetchFailureReason { get; internal set; }
    }

    public class ConfigValue
    {
        private readonly object value;

        internal ConfigValue(object value)
        {
            this.value = value;
        }

        public long LongValue { get { return Convert.ToInt64(value); } }
        public bool BooleanValue { get { return Convert.ToBoolean(value); } }
    }

    public static class FirebaseRemoteConfig
    {
        private static readonly Dictionary<string, object> defaults = new Dictionary<string, object>();
        private static Dictionary<string, object> fetched;
        private static Dictionary<string, object> active = new Dictionary<string, object>();

        public static string FilePath
        {
            get { return Path.Combine(UnityEngine.Application.persistentDataPath, "RemoteConfig.json"); }
        }

        public static void Reset()
        {
            fetched = null;
            active.Clear();
        }

        public static ConfigInfo Info { get; } = new ConfigInfo { LastFetchStatus = LastFetchStatus.Pending };

        public static void SetDefaults(IDictionary<string, object> values)
        {
            foreach (var pair in values)
                defaults[pair.Key] = pair.Value;
        }

        public static Task FetchAsync(TimeSpan cacheExpiration)
        {
            fetched = File.Exists(FilePath) ? JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(FilePath)) : null;
            Info.LastFetchStatus = fetched != null ? LastFetchStatus.Success : LastFetchStatus.Failure;
            Info.LastFetchFailureReason = FetchFailureReason.Error;
            return Task.CompletedTask;
        }

        public static bool ActivateFetched()
        {
            if (fetched == null) return false;
            active = fetched;
            fetched = null;
            return true;
        }

        public static ConfigValue GetValue(string key)
        {
            object value;
            if (!active.TryGetValue(key, out value)) defaults.TryGetValue(key, out value);
            return new ConfigValue(value);
        }
    }
}
