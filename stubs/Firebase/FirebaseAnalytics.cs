// Stand-in for Firebase Analytics (Firebase.Analytics): nothing is sent; each event is kept in
// LoggedEvents and each user property in UserProperties (for tests), and logged.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Firebase.Analytics
{
    public class Parameter
    {
        public string Name { get; private set; }
        public object Value { get; private set; }

        public Parameter(string name, string value) { Name = name; Value = value; }
        public Parameter(string name, long value) { Name = name; Value = value; }
        public Parameter(string name, double value) { Name = name; Value = value; }

        public override string ToString()
        {
            return Name + "=" + Value;
        }
    }

    public static class FirebaseAnalytics
    {
        public static readonly List<(string Name, Parameter[] Parameters)> LoggedEvents = new List<(string, Parameter[])>();
        public static readonly Dictionary<string, string> UserProperties = new Dictionary<string, string>();

        /// <summary>
        /// This stub does not check event or parameter names, whereas Firebase limits their length
        /// and characters.
        /// </summary>
        public static void LogEvent(string name, params Parameter[] parameters)
        {
            LoggedEvents.Add((name, parameters));
            Debug.Log("Analytics event " + name + " " + string.Join(", ", parameters.Select(p => p.ToString())));
        }

        public static void LogEvent(string name, string parameterName, string value)
        {
            LogEvent(name, new Parameter(parameterName, value));
        }

        public static void LogEvent(string name, string parameterName, long value)
        {
            LogEvent(name, new Parameter(parameterName, value));
        }

        public static void LogEvent(string name, string parameterName, double value)
        {
            LogEvent(name, new Parameter(parameterName, value));
        }

        public static void SetUserProperty(string name, string value)
        {
            UserProperties[name] = value;
            Debug.Log("Analytics user property " + name + "=" + value);
        }
    }
}
