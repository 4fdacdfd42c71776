// Stand-in for the Facebook SDK for Unity (Facebook.Unity: FB, app events, app links; Facebook.Unity.Settings;
// the SDK example's MenuBase), written for this build. Facebook is a service: every call is logged with Debug.Log.
// There is no Facebook server, so an app link request answers through its callback that there is no app link.
// There is no IMGUI either: a menu button counts as pressed when the host called MenuBase.Press(label).
using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity
{
    public delegate void InitDelegate();

    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public interface IResult
    {
        string Error { get; }
        string RawResult { get; }
        bool Cancelled { get; }
    }

    public interface IAppLinkResult : IResult
    {
        string Url { get; }
        string TargetUrl { get; }
        string Ref { get; }
        IDictionary<string, object> Extras { get; }
    }

    internal class AppLinkResult : IAppLinkResult
    {
        public string Error { get; set; }
        public string RawResult { get; set; }
        public bool Cancelled { get; set; }
        public string Url { get; set; }
        public string TargetUrl { get; set; }
        public string Ref { get; set; }
        public IDictionary<string, object> Extras { get; set; }

        // What a request answers when the app was not opened through an app link.
        internal static AppLinkResult None()
        {
            return new AppLinkResult
            {
                RawResult = "{\"url\":\"\",\"target_url\":\"\",\"ref\":\"\",\"extras\":{}}",
                Url = "",
                TargetUrl = "",
                Ref = "",
                Extras = new Dictionary<string, object>()
            };
        }
    }

    public static class Constants
    {
        public static bool IsMobile
        {
            // True only on Android in this stub, while the SDK's own IsMobile is also true on iOS.
            get { return Application.platform == RuntimePlatform.Android; }
        }
    }

    public static class AppEventName
    {
        public const string AchievedLevel = "fb_mobile_level_achieved";
        public const string CompletedTutorial = "fb_mobile_tutorial_completion";
        public const string Rated = "fb_mobile_rate";
        public const string UnlockedAchievement = "fb_mobile_achievement_unlocked";
    }

    public static class AppEventParameterName
    {
        public const string ContentID = "fb_content_id";
        public const string Level = "fb_level";
        public const string MaxRatingValue = "fb_max_rating_value";
        public const string Success = "fb_success";
    }

    public static class FB
    {
        public static bool IsInitialized { get; private set; }

        static void Log(string message)
        {
            Debug.Log("[Facebook] " + message);
        }

        public static void Init(InitDelegate onInitComplete = null)
        {
            Log("Init() with app id " + Settings.FacebookSettings.AppId);
            IsInitialized = true;
            if (onInitComplete != null)
            {
                onInitComplete();
            }
        }

        public static void ActivateApp()
        {
            Log("ActivateApp()");
        }

        public static void LogAppEvent(string logEvent, float? valueToSum = null, Dictionary<string, object> parameters = null)
        {
            var text = "LogAppEvent(" + logEvent;
            if (valueToSum.HasValue)
            {
                text += ", valueToSum=" + valueToSum.Value.ToString(System.Globalization.CultureInfo.InvariantCulture);
            }
            if (parameters != null)
            {
                foreach (var pair in parameters)
                {
                    text += ", " + pair.Key + "=" + System.Convert.ToString(pair.Value, System.Globalization.CultureInfo.InvariantCulture);
                }
            }
            Log(text + ")");
        }

        public static void GetAppLink(FacebookDelegate<IAppLinkResult> callback)
        {
            Log("GetAppLink(): no app link");
            if (callback != null)
            {
                callback(AppLinkResult.None());
            }
        }

        public static class Mobile
        {
            public static void FetchDeferredAppLinkData(FacebookDelegate<IAppLinkResult> callback = null)
            {
                Log("Mobile.FetchDeferredAppLinkData(): no deferred app link");
                if (callback != null)
                {
                    callback(AppLinkResult.None());
                }
            }
        }
    }
}

namespace Facebook.Unity.Settings
{
    public static class FacebookSettings
    {
        // The app ids of the Facebook app(s); the first is the one in use.
        public static List<string> AppIds = new List<string> { "YOUR_FACEBOOK_APP_ID" };

        public static string AppId
        {
            get { return AppIds.Count > 0 ? AppIds[0] : "0"; }
        }
    }
}

namespace Facebook.Unity.Example
{
    public abstract class MenuBase : MonoBehaviour
    {
        static readonly HashSet<string> pendingPresses = new HashSet<string>();
        readonly HashSet<string> pressesThisGui = new HashSet<string>();

        public string LastResponse { get; private set; } = "";

        // Host entry: the user presses the menu button with this label; the next OnGUI sees it.
        public static void Press(string label)
        {
            pendingPresses.Add(label);
        }

        protected abstract void GetGui();

        void OnGUI()
        {
            pressesThisGui.Clear();
            pressesThisGui.UnionWith(pendingPresses);
            pendingPresses.Clear();
            GetGui();
            pressesThisGui.Clear();
        }

        protected bool Button(string label)
        {
            return pressesThisGui.Contains(label);
        }

        protected void HandleResult(IResult result)
        {
            if (result == null)
            {
                LastResponse = "Null Response";
            }
            else if (!string.IsNullOrEmpty(result.Error))
            {
                LastResponse = "Error Response:\n" + result.Error;
            }
            else if (result.Cancelled)
            {
                LastResponse = "Cancelled Response:\n" + result.RawResult;
            }
            else if (!string.IsNullOrEmpty(result.RawResult))
            {
                LastResponse = "Success Response:\n" + result.RawResult;
            }
            else
            {
                LastResponse = "Empty Response";
            }
            Debug.Log("[Facebook example] " + LastResponse);
        }
    }
}
