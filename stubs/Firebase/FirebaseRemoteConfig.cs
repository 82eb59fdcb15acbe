// Stand-in for Firebase Remote Config (Firebase.RemoteConfig): there is no server, so a fetch
// completes at once and fails, and every value comes from the defaults set (a test may add more).
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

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

        public static ConfigInfo Info { get; } = new ConfigInfo { LastFetchStatus = LastFetchStatus.Pending };

        public static void SetDefaults(IDictionary<string, object> values)
        {
            foreach (var pair in values)
                defaults[pair.Key] = pair.Value;
        }

        public static Task FetchAsync(TimeSpan cacheExpiration)
        {
            Info.LastFetchStatus = LastFetchStatus.Failure;
            Info.LastFetchFailureReason = FetchFailureReason.Error;
            return Task.CompletedTask;
        }

        public static bool ActivateFetched()
        {
            return false;
        }

        public static ConfigValue GetValue(string key)
        {
            object value;
            defaults.TryGetValue(key, out value);
            return new ConfigValue(value);
        }
    }
}
