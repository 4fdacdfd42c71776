/*
 * Holds the cross-promotion ads this app may show and hands them out in rotation, along with the
 * platform name and advertising id used to build their links. Init runs once: it filters the
 * preset list, picks a random start and loads device information.
 * GetNextAvailableCrossPromotionAdSetting then cycles through the filtered list. The advertising
 * id arrives through an asynchronous platform callback, so it is empty until that callback
 * supplies one.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using HyperCasual.Attributes;
using UnityEngine.Networking;
using HyperCasual.Analytics;

namespace HyperCasual.CrossPromotion
{
    public class CrossPromotionAdManager : SettingsObject<CrossPromotionAdManager>, IInitializable
    {
        [SerializeField]
        CrossPromotionAdSettings presetCrossPromotionAdSettings;

        public string AdvertisingId { get; private set; }
        public string PlatformString { get; private set; }

        List<CrossPromotionAdSetting> availableCrossPromotionAdSettings;

        int currentCrossPromotionAdIndex;

        public void Init()
        {
            if (IsInitialized) return;
            IsInitialized = true;

            LoadData();
            LoadDeviceInformation();
        }

        void LoadData()
        {
            availableCrossPromotionAdSettings = new List<CrossPromotionAdSetting>();
            if(presetCrossPromotionAdSettings != null)
            {
                // Entries whose AppIdentifier equals this app's own identifier are dropped, so the
                // app never promotes itself.
                availableCrossPromotionAdSettings.AddRange(
                    presetCrossPromotionAdSettings.settings.Where(setting => setting.AppIdentifier != Application.identifier)
                    );
            }
            // The integer Range excludes its upper bound, so with 3 entries the start is 0, 1 or
            // 2, and with none it is 0.
            currentCrossPromotionAdIndex = UnityEngine.Random.Range(0, availableCrossPromotionAdSettings.Count);
        }

        void LoadDeviceInformation()
        {
            LoadPlatform();
            LoadAdID();
        }

        /// <summary>
        /// Load platform name. Currently support android/ios only.
        /// </summary>
        void LoadPlatform()
        {
            switch (Application.platform)
            {
                case RuntimePlatform.IPhonePlayer:
                    PlatformString = "ios";
                    break;

                case RuntimePlatform.Android:
                    PlatformString = "android";
                    break;

                default:
                    PlatformString = "";
                    break;
            }
        }

        void LoadAdID()
        {
            // Stays empty unless the callback reports tracking enabled and a non-null id, so
            // readers must treat empty as unknown.
            AdvertisingId = "";
            Application.RequestAdvertisingIdentifierAsync(
                delegate (string advertisingId, bool trackingEnabled, string error)
                {
                    if (trackingEnabled && advertisingId != null)
                    {
                        this.AdvertisingId = advertisingId;
                    }
                });
        }

        public CrossPromotionAdSetting GetNextAvailableCrossPromotionAdSetting()
        {
            if (availableCrossPromotionAdSettings.Count == 0) return null;

            // Advances before reading, so the first call returns the entry after the random start.
            // With 3 entries and index 2 this yields 0, then 1, then 2.
            var index = (this.currentCrossPromotionAdIndex + 1) % this.availableCrossPromotionAdSettings.Count;
            var setting = this.availableCrossPromotionAdSettings.ElementAtOrDefault(index);
            this.currentCrossPromotionAdIndex = index;

            return setting;
        }
    }
}
