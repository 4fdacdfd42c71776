using Facebook.Unity;
using Facebook.Unity.Settings;
using Firebase;
using Firebase.Analytics;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace HyperCasual.Analytics
{
    public class AnalyticsServices
    {
        static AnalyticsServices instance;
        public static AnalyticsServices Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new AnalyticsServices();
                }
                return instance;
            }
        }

        #region Ad Campaign
        const string CampaignIdPropertyName = "campaign_id";
        #endregion

        #region UserId
        string userId = "";
        public string UserId
        {
            get
            {
                return userId;
            }
            set
            {
                userId = value;
                SetFirebaseAnalyticsUserId(userId);
                SetUnityAnalyticsUserId(userId);
            }
        }

        void SetUnityAnalyticsUserId(string userId)
        {
#if !UNITY_WEBGL
            if (!string.IsNullOrEmpty(userId))
            {
                UnityEngine.Analytics.Analytics.SetUserId(userId);
            }
#endif
        }
        #endregion

        #region Configurations
        static readonly TimeSpan IntervalToTreatAsPause = TimeSpan.FromMinutes(3);
        public bool IsInited
        {
            get
            {
                return IsTenjinInited && IsFirebaseAnalyticsInited;
            }
        }
        public bool IsFirebaseAnalyticsInited { get; private set; }
        public bool IsTenjinInited { get; private set; }
        #endregion
        public bool IsFacebookAnalyticsInited
        {
            get
            {
                return FB.IsInitialized;
            }
        }

        const string TenjinAPIKey = "YOUR_TENJIN_API_KEY";
        public BaseTenjin TenjinService
        {
            get
            {
                return Tenjin.getInstance(TenjinAPIKey);
            }
        }

        #region Tenjin
        public void InitTenjin(bool isConsented)
        {
            if (!IsTenjinInited)
            {
                IsTenjinInited = true;

                if (isConsented)
                {
                    TenjinService.OptIn();
                }
                else
                {
                    TenjinService.OptOut();
                }

                TenjinService.Connect();

                ApplicationStatusDetector.Instance.OnResume.AddListener((span) =>
                {
                    if (span >= IntervalToTreatAsPause)
                    {
                        TenjinService.Connect();
                    }
                });
            }
        }

        public void SetDeeplink()
        {
            if (IsInited)
            {
                TenjinService.GetDeeplink(DeferredDeeplinkCallback);
            }
            else
            {
                if (!Debug.isDebugBuild)
                {
                    Debug.LogError("Both Tenjin & Firebase must be inited.");
                }
            }
        }

        void DeferredDeeplinkCallback(Dictionary<string, string> data)
        {
            bool isFirstSession = false;
            IfNotEmpty(data, "is_first_session", (value) =>
            {
                isFirstSession = value.ToLower() == "true";
            });

            if (isFirstSession)
            {
                SetFirebaseFirstOpenProperty();
#if !UNITY_WEBGL
                bool isOrganic = false;
                IfNotEmpty(data, "ad_network", (value) =>
                {
                    isOrganic = value.ToLower() == "organic";
                });

                if (!isOrganic)
                {
                    if (!IfNotEmpty(data, CampaignIdPropertyName, SetFirebaseAdCampaignProperty))
                    {
                        IfNotEmpty(data, "deferred_deeplink_url", SetFirebaseAdCampaignProperty);
                    }
                }
#endif
            }
        }

        bool IfNotEmpty(Dictionary<string, string> data, string key, Action<string> action)
        {
            string value;
            if (data.TryGetValue(key, out value))
            {
                if (!string.IsNullOrEmpty(value))
                {
                    action(value);
                    return true;
                }
            }

            return false;
        }
        #endregion

        #region Firebase Analytics
        public void InitFirebaseAnalytics(bool isConsented)
        {
            if (!IsFirebaseAnalyticsInited)
            {
                IsFirebaseAnalyticsInited = true;
                if (Debug.isDebugBuild)
                {
                    FirebaseAnalytics.SetAnalyticsCollectionEnabled(false);
                    return;
                }
                FirebaseAnalytics.SetAnalyticsCollectionEnabled(isConsented);
#if !UNITY_WEBGL
                if (isConsented)
                {
                    FirebaseApp.CheckAndFixDependenciesAsync();
                }
#endif
                if (!string.IsNullOrEmpty(userId))
                {
                    FirebaseAnalytics.SetUserId(userId);
                }
            }
        }

        void SetFirebaseAnalyticsUserId(string userId)
        {
            if (IsFirebaseAnalyticsInited)
            {
                if (!string.IsNullOrEmpty(userId))
                {
                    FirebaseAnalytics.SetUserId(userId);
                }
            }
            else
            {
#if !UNITY_WEBGL
                Debug.LogError("Firebase must be inited.");
#endif
            }
        }

        void SetFirebaseFirstOpenProperty()
        {
            if (IsFirebaseAnalyticsInited)
            {
                string firstOpenTime = DateTime.UtcNow.AddSeconds(-Time.time).ToString("yyyyMMddHH");
                FirebaseAnalytics.SetUserProperty("custom_first_open_time", firstOpenTime);
            }
            else
            {
#if !UNITY_WEBGL
                Debug.LogError("Firebase must be inited.");
#endif
            }
        }

        void SetFirebaseAdCampaignProperty(string campaignId)
        {
            if (IsFirebaseAnalyticsInited)
            {
                if (!string.IsNullOrEmpty(campaignId))
                {
                    FirebaseAnalytics.SetUserProperty(CampaignIdPropertyName, campaignId);
                }
            }
            else
            {
#if !UNITY_WEBGL
                Debug.LogError("Firebase must be inited.");
#endif
            }
        }
        #endregion

        #region Facebook Analytics
        public const string DemoFacebookAppId = "YOUR_DEMO_FACEBOOK_APP_ID";
        public bool IsValidFacebookAnalyticsSettings
        {
            get
            {
                if (FacebookSettings.AppIds.Count >= 2)
                {
                    Debug.LogError("FacebookSettings.AppIds must be single.");
                    return false;
                }
                if (string.IsNullOrEmpty(FacebookSettings.AppId))
                {
                    Debug.LogError("FacebookSettings.AppId must NOT be empty.");
                    return false;
                }
                if (FacebookSettings.AppId == "0")
                {
                    Debug.LogError("FacebookSettings.AppId must NOT be 0.");
                    return false;
                }
                if ((Application.identifier != "com.torravan.demo") && (FacebookSettings.AppId == DemoFacebookAppId))
                {
                    Debug.LogError("FacebookSettings.AppId must not to be Demo's ID in Release Build.");
                    return false;
                }

                return true;
            }
        }

        public void InitFacebookAnalytics()
        {
            if (!IsValidFacebookAnalyticsSettings)
            {
                return;
            }

            if (!FB.IsInitialized)
            {
                FB.Init(() =>
                {
                    FB.ActivateApp();
                });
            }
        }
        #endregion
    }
}
