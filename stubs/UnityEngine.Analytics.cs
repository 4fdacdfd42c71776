// Stand-in for the Unity Analytics module (UnityEngine.Analytics.Analytics), written for this build.
// Analytics is a service: every call is logged with Debug.Log and sent nowhere.
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult
    {
        Ok
    }

    public static class Analytics
    {
        public static AnalyticsResult SetUserId(string userId)
        {
            Debug.Log("[Unity Analytics] SetUserId(" + userId + ")");
            return AnalyticsResult.Ok;
        }

        public static AnalyticsResult CustomEvent(string customEventName)
        {
            Debug.Log("[Unity Analytics] CustomEvent(" + customEventName + ")");
            return AnalyticsResult.Ok;
        }

        public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            var text = "[Unity Analytics] CustomEvent(" + customEventName;
            foreach (var pair in eventData)
            {
                text += ", " + pair.Key + "=" + System.Convert.ToString(pair.Value, CultureInfo.InvariantCulture);
            }
            Debug.Log(text + ")");
            return AnalyticsResult.Ok;
        }
    }
}
