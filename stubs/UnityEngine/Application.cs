// Stand-in for the Unity engine's Application: data path from GAME_DATA_PATH, version, log event, OpenURL and Quit recorded.
using System;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public delegate void AdvertisingIdentifierCallback(string advertisingId, bool trackingEnabled, string errorMsg);
        public static event LogCallback logMessageReceived;

        public static string persistentDataPath
        {
            get
            {
                string p = Environment.GetEnvironmentVariable("GAME_DATA_PATH");
                if (string.IsNullOrEmpty(p)) p = Path.Combine(AppContext.BaseDirectory, "data");
                Directory.CreateDirectory(p);
                return p;
            }
        }
        /// <summary>
        /// Always "1.0" in this stub; Unity returns the version set in the project's player
        /// settings.
        /// </summary>
        public static string version => "1.0";
        public static bool isPlaying => true;
        public static int targetFrameRate { get; set; } = -1;
        public static bool runInBackground { get; set; }
        public static void OpenURL(string url) => Headless.OpenedUrls.Add(url);
        public static void Quit() { Headless.QuitRequested = true; Headless.Quit(); }

        public static bool RequestAdvertisingIdentifierAsync(AdvertisingIdentifierCallback callback)
        {
            Headless.Post(() => callback("", false, "not available"));
            return true;
        }

        internal static void Raise(string condition, string stackTrace, LogType type) =>
            logMessageReceived?.Invoke(condition, stackTrace, type);
    }
}
