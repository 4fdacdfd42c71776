// Stand-in for the Firebase Unity SDK (Firebase app, Firebase.Analytics, Firebase.RemoteConfig), written for this build.
// Firebase is a service: every call is logged with Debug.Log. Analytics sends nothing anywhere. Remote Config has
// no server: values come from the defaults the game sets, plus values a test puts on the "server".
using System.Collections.Generic;
using System.Globalization;
using System.Threading.Tasks;
using UnityEngine;

namespace Firebase
{
    public enum DependencyStatus
    {
        /// <summary>
        /// The SDK's DependencyStatus also has several Unavailable values, such as missing,
        /// disabled or updating, which the check can report. This stub has only Available, so
        /// callers never see a failed check.
        /// </summary>
        Available
    }

    public sealed class FirebaseApp
    {
        public static Task<DependencyStatus> CheckAndFixDependenciesAsync()
        {
            Debug.Log("[Firebase] CheckAndFixDependenciesAsync() -> Available");
            // The task is already complete when it is returned, so a continuation on it runs at
            // once. With the SDK, it runs only after the real dependency check has finished.
            return Task.FromResult(DependencyStatus.Available);
        }
    }
}

namespace Firebase.Analytics
{
    public class Parameter
    {
        internal readonly string Name;
        internal readonly object Value;

        public Parameter(string parameterName, long parameterValue)
        {
            Name = parameterName;
            Value = parameterValue;
        }

        public Parameter(string parameterName, double parameterValue)
        {
            Name = parameterName;
            Value = parameterValue;
        }

        public Parameter(string parameterName, string parameterValue)
        {
            Name = parameterName;
            Value = parameterValue;
        }
    }

    public static class FirebaseAnalytics
    {
        public const string EventTutorialBegin = "tutorial_begin";
        public const string EventTutorialComplete = "tutorial_complete";
        public const string EventPostScore = "post_score";
        public const string EventUnlockAchievement = "unlock_achievement";
        public const string ParameterSuccess = "success";
        public const string ParameterScore = "score";
        public const string ParameterAchievementId = "achievement_id";
        public const string ParameterLevelName = "level_name";
        public const string ParameterQuantity = "quantity";

        static void Log(string message)
        {
            Debug.Log("[Firebase Analytics] " + message);
        }

        public static void SetAnalyticsCollectionEnabled(bool enabled)
        {
            Log("SetAnalyticsCollectionEnabled(" + enabled + ")");
        }

        public static void SetUserId(string userId)
        {
            Log("SetUserId(" + userId + ")");
        }

        public static void SetUserProperty(string name, string property)
        {
            Log("SetUserProperty(" + name + ", " + property + ")");
        }

        public static void LogEvent(string name, params Parameter[] parameters)
        {
            var text = "LogEvent(" + name;
            foreach (var parameter in parameters)
            {
                text += ", " + parameter.Name + "=" + System.Convert.ToString(parameter.Value, CultureInfo.InvariantCulture);
            }
            Log(text + ")");
        }
    }
}

namespace Firebase.RemoteConfig
{
    public enum ValueSource
    {
        StaticValue,
        DefaultValue,
        RemoteValue
    }

    public struct ConfigValue
    {
        readonly string value;

        internal ConfigValue(string value, ValueSource source)
        {
            this.value = value;
            Source = source;
        }

        public ValueSource Source { get; }

        public string StringValue { get { return value ?? ""; } }

        public bool BooleanValue
        {
            get
            {
                switch (StringValue.ToLowerInvariant())
                {
                    case "1": case "true": case "t": case "yes": case "y": case "on":
                        return true;
                    case "0": case "false": case "f": case "no": case "n": case "off": case "":
                        return false;
                }
                throw new System.FormatException("Remote config value \"" + StringValue + "\" is not a boolean.");
            }
        }

        public long LongValue { get { return StringValue == "" ? 0 : long.Parse(StringValue, CultureInfo.InvariantCulture); } }

        public double DoubleValue { get { return StringValue == "" ? 0 : double.Parse(StringValue, CultureInfo.InvariantCulture); } }
    }

    public sealed class FirebaseRemoteConfig
    {
        static FirebaseRemoteConfig defaultInstance;
        public static FirebaseRemoteConfig DefaultInstance
        {
            get
            {
                if (defaultInstance == null)
                {
                    defaultInstance = new FirebaseRemoteConfig();
                }
                return defaultInstance;
            }
        }

        // What the (absent) server would answer to a fetch; only tests put values here.
        static readonly Dictionary<string, string> serverValues = new Dictionary<string, string>();

        readonly Dictionary<string, string> defaults = new Dictionary<string, string>();
        readonly Dictionary<string, string> activated = new Dictionary<string, string>();

        internal static void SetServerValueForTest(string key, string value)
        {
            serverValues[key] = value;
        }

        static void Log(string message)
        {
            Debug.Log("[Firebase RemoteConfig] " + message);
        }

        public Task SetDefaultsAsync(IDictionary<string, object> defaults)
        {
            this.defaults.Clear();
            foreach (var pair in defaults)
            {
                this.defaults[pair.Key] = ToConfigString(pair.Value);
            }
            Log("SetDefaultsAsync(" + string.Join(", ", this.defaults.Keys) + ")");
            return Task.CompletedTask;
        }

        static string ToConfigString(object value)
        {
            if (value is bool)
            {
                return (bool)value ? "true" : "false";
            }
            return System.Convert.ToString(value, CultureInfo.InvariantCulture) ?? "";
        }

        // Fetches the server's values and activates them; true when the activated values changed.
        public Task<bool> FetchAndActivateAsync()
        {
            bool changed = activated.Count != serverValues.Count;
            foreach (var pair in serverValues)
            {
                string old;
                if (!activated.TryGetValue(pair.Key, out old) || old != pair.Value)
                {
                    changed = true;
                }
            }
            activated.Clear();
            foreach (var pair in serverValues)
            {
                activated[pair.Key] = pair.Value;
            }
            Log("FetchAndActivateAsync() -> " + changed);
            return Task.FromResult(changed);
        }

        public ConfigValue GetValue(string key)
        {
            string value;
            ConfigValue result;
            if (activated.TryGetValue(key, out value))
            {
                result = new ConfigValue(value, ValueSource.RemoteValue);
            }
            else if (defaults.TryGetValue(key, out value))
            {
                result = new ConfigValue(value, ValueSource.DefaultValue);
            }
            else
            {
                result = new ConfigValue("", ValueSource.StaticValue);
            }
            Log("GetValue(" + key + ") -> " + result.Source + " \"" + result.StringValue + "\"");
            return result;
        }
    }
}
