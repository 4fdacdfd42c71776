// Stand-in for the UTNotifications plug-in's runtime (Manager, Settings, SampleUtils), written for this build.
// Local and push notifications are a device service: the Manager logs with Debug.Log every notification it is given to
// schedule, hide or cancel. Declares no Button/Text/Toggle/InputField: the plug-in's sample scripts in src take those
// from UnityEngine.UI.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UTNotifications
{
    public class Manager : MonoBehaviour
    {
        public delegate void OnInitializedHandler();

        // The manager of the scene; null before its Awake and once it is destroyed.
        public static Manager Instance { get; private set; }

        public bool Initialized { get; private set; }

        public event OnInitializedHandler OnInitialized;

        void Awake()
        {
            Instance = this;
        }

        void OnDestroy()
        {
            if (Instance == this)
            {
                Instance = null;
            }
        }

        void Log(string message)
        {
            Debug.Log("[UTNotifications] " + message);
        }

        public bool Initialize(bool willHandleReceivedNotifications, int startId = 0, bool incrementalId = false)
        {
            Log("Initialize(willHandleReceivedNotifications: " + willHandleReceivedNotifications + ", startId: " + startId + ", incrementalId: " + incrementalId + ")");
            Initialized = true;
            if (OnInitialized != null)
            {
                OnInitialized();
            }
            return true;
        }

        public bool NotificationsAllowed()
        {
            return true;
        }

        public void SetPushNotificationsEnabled(bool enabled)
        {
            Log("SetPushNotificationsEnabled(" + enabled + ")");
        }

        public void ScheduleNotification(DateTime triggerDateTime, string title, string text, int id, IDictionary<string, string> userData = null, string notificationProfile = null, int badgeNumber = -1)
        {
            var message = "ScheduleNotification(id " + id + " at " + triggerDateTime.ToString("yyyy-MM-dd HH:mm:ss") + ", title \"" + title + "\", text \"" + text + "\"";
            if (userData != null)
            {
                foreach (var pair in userData)
                {
                    message += ", " + pair.Key + "=" + pair.Value;
                }
            }
            if (notificationProfile != null)
            {
                message += ", profile " + notificationProfile;
            }
            if (badgeNumber >= 0)
            {
                message += ", badge " + badgeNumber;
            }
            Log(message + ")");
        }

        public void HideNotification(int id)
        {
            Log("HideNotification(" + id + ")");
        }

        public void CancelNotification(int id)
        {
            Log("CancelNotification(" + id + ")");
        }
    }

    public class Settings
    {
        public static Settings Instance { get; } = new Settings();

        // Push services configured in the plug-in's settings; this project configures none.
        public bool PushNotificationsEnabledFirebase { get; set; }
        public bool PushNotificationsEnabledAmazon { get; set; }
    }

    public static class SampleUtils
    {
        // The object's path in its hierarchy, each child step with its sibling index: "Canvas/Panel#2/Toggle#0".
        // A root goes by its name alone: its index among the scene's roots moves with objects made at run time.
        public static string UniqueName(Transform transform)
        {
            string path = "";
            var step = transform;
            for (; step.parent != null; step = step.parent)
            {
                path = "/" + step.name + "#" + step.GetSiblingIndex() + path;
            }
            return step.name + path;
        }
    }
}
