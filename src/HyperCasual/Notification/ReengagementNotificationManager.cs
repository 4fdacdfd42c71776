/*
 * Schedules local re-engagement notifications through UTNotifications when the app is suspended
 * and cancels them when it resumes. The notification list comes from a remote config key. It falls
 * back to a default JSON set in the inspector when the key is missing, or when a development build
 * is set to use that JSON. Once a config validates, suspend and resume listeners are registered.
 * The number of scheduled notifications is saved in encrypted player prefs, so the resume handler,
 * and Init on a later launch, can cancel exactly those ids.
 */
using System;
using System.Linq;
using UnityEngine;
using UTNotifications;

namespace HyperCasual.Notification
{
    public partial class ReengagementNotificationManager : SettingsObject<ReengagementNotificationManager>, IInitializable
    {
        const string ReengagementRemoteConfigKey = "reengagement";
        /// <summary>
        /// Scheduled ids are IdOffset + 1 up to IdOffset + n, where n is the saved total.
        /// </summary>
        const int IdOffset = 1_000_000_000;

        [SerializeField]
        private bool enablesOnInstall;
        [SerializeField, Multiline(10)]
        private string defaultReengagementRemoteConfigJson;

        [Header("Debug"), SerializeField]
        private bool showsDebugLog;
        [SerializeField]
        private Mode modeInDevelopmentBuild;
        [NonSerialized]
        private ReengagementRemoteConfig reengagementConfig;

        public void Init()
        {
            if (IsInitialized) return;
            IsInitialized = true;

            // create notifications on suspend
            if (Manager.Instance.NotificationsAllowed() || enablesOnInstall)
            {
                InitUTNotifications(() =>
                {
                    this.LoadReengagementNotifications();
                    this.HideAndCancelReengagementNotifications();
                });
            }
        }

        private void InitUTNotifications(Action inited = null)
        {
            if (Manager.Instance.Initialized)
            {
                inited?.Invoke();
            }
            else
            {
                // The handler is attached before Initialize so it is in place however soon
                // initialization completes.
                if (inited != null) Manager.Instance.OnInitialized += () => inited();
                Manager.Instance.Initialize(true);
            }
        }

        private enum Mode { DefaultJson, RemoteConfig }

        /// <summary>
        /// Clears the previous config and suspend and resume listeners first, so reloading does
        /// not schedule twice on suspend or cancel twice on resume.
        /// </summary>
        public void LoadReengagementNotifications()
        {
            reengagementConfig = null;
            ApplicationStatusDetector.Instance.OnSuspend.RemoveListener(this.ScheduleReengagementNotifications);
            ApplicationStatusDetector.Instance.OnResume.RemoveListener(this.HideAndCancelReengagementNotifications);

            // Only a development build set to DefaultJson skips the remote fetch; non-development
            // builds always fetch.
            if (Debug.isDebugBuild && this.modeInDevelopmentBuild == Mode.DefaultJson)
            {
                // use default json in development mode
                var config = JsonUtility.FromJson<ReengagementRemoteConfig>(this.defaultReengagementRemoteConfigJson);
                ValidateReengagementRemoteConfig(config);
            }
            else
            {
                // activate and try load json
                RemoteConfig.RemoteConfigManager.Instance.FetchAsyncAndActivateFetched(success =>
                {
                    // get ReengagementRemoteConfig
                    var config = RemoteConfig.RemoteConfigManager.Instance.GetJson<ReengagementRemoteConfig>(ReengagementRemoteConfigKey);
                    // if json is null, use default
                    if (config == null)
                    {
                        config = JsonUtility.FromJson<ReengagementRemoteConfig>(defaultReengagementRemoteConfigJson);
                    }
                    ValidateReengagementRemoteConfig(config);
                });
            }
        }

        /// <summary>
        /// With isForCheck true the config is only checked and logged. Otherwise a config with at
        /// least one valid notification is stored, the suspend and resume listeners are attached
        /// and push notifications are enabled.
        /// </summary>
        bool ValidateReengagementRemoteConfig(ReengagementRemoteConfig config, bool isForCheck = false)
        {
            if (config == null)
            {
                ShowLogFormat("NO reengagement notifications.");
                return false;
            }

            // Returns the entries that are non-null, valid and scheduled in the future, and trims
            // the config's own array to match.
            var notifications = config.GetValidNotifications();
            if (notifications.Count == 0)
            {
                ShowLogFormat("NO valid reengagement notifications. The config may be wrong.");
                return false;
            }

            if (!isForCheck)
            {
                this.reengagementConfig = config;
                ApplicationStatusDetector.Instance.OnSuspend.AddListener(this.ScheduleReengagementNotifications);
                ApplicationStatusDetector.Instance.OnResume.AddListener(this.HideAndCancelReengagementNotifications);

                InitUTNotifications(() =>
                {
                    Manager.Instance.SetPushNotificationsEnabled(true);
                });
            }

            ShowLogFormat("{0} valid reengagement notifications. {1}", notifications.Count, config);

            return true;
        }

        void ScheduleReengagementNotifications()
        {
            var sum = 0;

            foreach (var notification in this.reengagementConfig.GetValidNotifications())
            {
                // IsValid compares the schedule with the current time, so this check can differ
                // from the filtering just done.
                if (notification.IsValid)
                {
                    for (var i = 0; i < notification.RepeatCount; i++)
                    {
                        sum++;
                        // Ids run consecutively across all repeats: repeat counts of 1 and 3 give
                        // ids IdOffset + 1 through IdOffset + 4.
                        var notificationId = IdOffset + sum;
                        // Repeat i fires at the base schedule plus i intervals; with a single
                        // repetition only i = 0 occurs.
                        var scheduleTime = notification.Schedule.AddSeconds(notification.RepeatInterval.TotalSeconds * i);
                        Manager.Instance.ScheduleNotification(scheduleTime, notification.Title, notification.Body, notificationId, null, null, notification.Badge);
                    }
                }
            }

            // This total is the upper bound the cancel step walks on resume.
            IOUtility.PlayerPrefs.SaveEncryptedInt(ReengagementRemoteConfigKey, sum);

            ShowLogFormat("Schedule and save {0} notifications in total.", sum);
        }

        /// <summary>
        /// Matches the resume event's TimeSpan argument, which is ignored.
        /// </summary>
        void HideAndCancelReengagementNotifications(TimeSpan _) => HideAndCancelReengagementNotifications();

        void HideAndCancelReengagementNotifications()
        {
            // A missing key gives -1, so the loop runs zero times when nothing was scheduled.
            var lastCount = IOUtility.PlayerPrefs.LoadEncryptedInt(ReengagementRemoteConfigKey, -1);
            for (var notificationId = IdOffset + 1; notificationId <= IdOffset + lastCount; notificationId++)
            {
                Manager.Instance.HideNotification(notificationId);
                Manager.Instance.CancelNotification(notificationId);
            }
            // Deleting the count keeps a later resume from walking the same ids again.
            IOUtility.PlayerPrefs.DeleteEncryptedKey(ReengagementRemoteConfigKey);
        }

        void ShowLog(string message) => this.ShowLogFormat(message);

        void ShowLogFormat(string message, params object[] args)
        {
            // Logs only when the inspector flag is on and the build is a development build.
            if (!this.showsDebugLog || !Debug.isDebugBuild)
            {
                return;
            }

            Debug.LogFormat(message, args);
        }

        #region DEV

        /// <summary>
        /// Parses the default JSON and validates it with isForCheck, so nothing is stored, listened
        /// to or scheduled.
        /// </summary>
        public bool DecodeDefaultReengagementRemoteConfigJson()
        {
            // try load default json
            var config = JsonUtility.FromJson<ReengagementRemoteConfig>(this.defaultReengagementRemoteConfigJson);
            return ValidateReengagementRemoteConfig(config, true);
        }

        #endregion
    }
}
