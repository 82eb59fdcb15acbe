// Stand-in for the Unity engine's Debug: writes to the console (silent while logger.logEnabled is false) and raises Application.logMessageReceived.
using System;

namespace UnityEngine
{
    public enum LogType { Error, Assert, Warning, Log, Exception }

    public interface ILogger
    {
        bool logEnabled { get; set; }
    }

    public static class Debug
    {
        sealed class ConsoleLogger : ILogger { public bool logEnabled { get; set; } = true; }
        static readonly ConsoleLogger theLogger = new ConsoleLogger();
        public static ILogger logger => theLogger;

        public static void Log(object message) => Write(LogType.Log, message, "");
        public static void LogWarning(object message) => Write(LogType.Warning, message, "Warning: ");
        public static void LogError(object message) => Write(LogType.Error, message, "Error: ");
        public static void LogException(Exception e)
        {
            if (theLogger.logEnabled) Console.WriteLine("Exception: " + e);
            Application.Raise(e.GetType().Name + ": " + e.Message, e.StackTrace ?? "", LogType.Exception);
        }

        static void Write(LogType type, object message, string prefix)
        {
            string text = message == null ? "Null" : message.ToString();
            if (theLogger.logEnabled) Console.WriteLine(prefix + text);
            // Application.Raise runs even while logEnabled is false, unlike Unity, where a
            // disabled logger drops the message and raises no logMessageReceived.
            Application.Raise(text, type == LogType.Log ? "" : Environment.StackTrace, type);
        }
    }
}
