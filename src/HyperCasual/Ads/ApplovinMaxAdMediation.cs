/*
 * Adapts the AppLovin MAX SDK to the AdMediation base. InitSdk sets the type, then connects each
 * MAX banner, interstitial and rewarded callback to the matching base Emit method, and only after
 * that sets the SDK key and starts the SDK. The Emit methods update the loaded and shown flags and
 * raise the public events. Load and Show calls pass the configured unit ids to MaxSdkAndroid, and
 * most flag changes come back later through the callbacks. Load failures and display failures
 * raise the same failed event and are told apart by a message prefix.
 */
namespace HyperCasual.Ads
{
    using System;
    using UnityEngine;
    using Object = UnityEngine.Object;

    /// <summary>
    /// Applovin MAX mediation sdk data.
    /// </summary>
    [Serializable]
    internal class ApplovinMaxAdMediation : AdMediation
    {
        #region override Methods

        public override void InitSdk()
        {
            this.Type = AdMediationType.ApplovinMax;
            this.Init();
        }

        /// <summary>
        /// Each call adds a further set of handlers with +=, so calling InitSdk twice on one
        /// instance would raise every base event twice.
        /// </summary>
        private void Init()
        {
            // The mediation debugger is attached only when the application identifier equals this
            // exact value, and it opens once the SDK reports that it has initialized.
            if (Application.identifier == "com.example.demo")
            {
                MaxSdkCallbacks.OnSdkInitializedEvent += (config) =>
                {
                    MaxSdkAndroid.ShowMediationDebugger();
                };
            }

            #region Banner

            MaxSdkCallbacks.OnBannerAdLoadedEvent += (unitId) =>
            {
                this.EmitBannerLoadedEvent(unitId);
            };
            MaxSdkCallbacks.OnBannerAdClickedEvent += (unitId) =>
            {
                this.EmitBannerClickedEvent(unitId);
            };
            // The failed path clears both banner flags and calls DestroyBanner before listeners
            // are told, so handlers of OnBannerFailed see the banner as neither loaded nor shown.
            MaxSdkCallbacks.OnBannerAdLoadFailedEvent += (unitId, error) =>
            {
                this.EmitBannerFailedEvent(unitId, "Failed:" + error);
            };
            #endregion

            #region Interstitial

            MaxSdkCallbacks.OnInterstitialLoadedEvent += (unitId) =>
            {
                this.EmitInterstitialLoadedEvent(unitId);
            };
            MaxSdkCallbacks.OnInterstitialDisplayedEvent += (unitId) =>
            {
                this.EmitInterstitialShownEvent(unitId);
            };
            MaxSdkCallbacks.OnInterstitialClickedEvent += (unitId) =>
            {
                this.EmitInterstitialClickedEvent(unitId);
            };
            MaxSdkCallbacks.OnInterstitialHiddenEvent += (unitId) =>
            {
                this.EmitInterstitialHiddenEvent(unitId);
            };
            MaxSdkCallbacks.OnInterstitialLoadFailedEvent += (unitId, error) =>
            {
                // The "Failed:" prefix marks a load failure, and "FailedToPlay:" below marks a
                // display failure. Both clear the interstitial flags in the same way.
                this.EmitInterstitialFailedEvent(unitId, "Failed:" + error);
            };
            MaxSdkCallbacks.OnInterstitialAdFailedToDisplayEvent += (unitId, error) =>
            {
                this.EmitInterstitialFailedEvent(unitId, "FailedToPlay:" + error);
            };
            #endregion

            #region RewardedAd

            MaxSdkCallbacks.OnRewardedAdLoadedEvent += (unitId) =>
            {
                this.EmitRewardedAdLoadedEvent(unitId);
            };
            MaxSdkCallbacks.OnRewardedAdDisplayedEvent += (unitId) =>
            {
                this.EmitRewardedAdShownEvent(unitId);
            };
            MaxSdkCallbacks.OnRewardedAdClickedEvent += (unitId) =>
            {
                this.EmitRewardedAdClickedEvent(unitId);
            };
            MaxSdkCallbacks.OnRewardedAdHiddenEvent += (unitId) =>
            {
                this.EmitRewardedAdHiddenEvent(unitId);
            };
            MaxSdkCallbacks.OnRewardedAdReceivedRewardEvent += (unitId, reward) =>
            {
                // Copies MAX's reward label and amount into an AdReward, the type that the base
                // reward event carries.
                this.EmitRewardedAdReceivedRewardEvent(unitId, new AdReward(reward.Label, reward.Amount));
            };
            MaxSdkCallbacks.OnRewardedAdLoadFailedEvent += (unitId, error) =>
            {
                this.EmitRewardedAdFailedEvent(unitId, "Failed:" + error);
            };
            MaxSdkCallbacks.OnRewardedAdFailedToDisplayEvent += (unitId, error) =>
            {
                this.EmitRewardedAdFailedEvent(unitId, "FailedToPlay:" + error);
            };
            #endregion

            #region Initialize

            // The key is set before InitializeSdk, and the handlers above are already in place, so
            // callbacks raised during startup reach the base events.
            MaxSdkAndroid.SetSdkKey(AdManager.AppLovinSdkKey);
            MaxSdkAndroid.InitializeSdk();
            #endregion
        }

        /// <summary>
        /// No setup is done here; the banner is only created in LoadBanner.
        /// </summary>
        public override void InitBanner()
        {
        }

        public override void LoadBanner(AdPosition position)
        {
            Debug.Log("ApplovinMaxAdMediation.LoadBanner");
            var pos = this.ConvertToMaxAdPosition(position);
            // Cleared before the request, so only the loaded callback for this banner sets it back
            // to true.
            this.IsBannerLoaded = false;
            MaxSdkAndroid.CreateBanner(this.BannerId, pos);

            // The background color is applied to the banner just created under the same unit id.
            MaxSdkAndroid.SetBannerBackgroundColor(this.BannerId, Color.white);
        }

        private MaxSdkBase.BannerPosition ConvertToMaxAdPosition(AdPosition position)
        {
            switch (position)
            {
                case AdPosition.BottomCenter:
                    return MaxSdkBase.BannerPosition.BottomCenter;
                case AdPosition.BottomLeft:
                    return MaxSdkBase.BannerPosition.BottomLeft;
                case AdPosition.BottomRight:
                    return MaxSdkBase.BannerPosition.BottomRight;
                case AdPosition.Centered:
                    return MaxSdkBase.BannerPosition.Centered;
                case AdPosition.TopCenter:
                    return MaxSdkBase.BannerPosition.TopCenter;
                case AdPosition.TopLeft:
                    return MaxSdkBase.BannerPosition.TopLeft;
                case AdPosition.TopRight:
                    return MaxSdkBase.BannerPosition.TopRight;
                default:
                    // Names map one to one. Any value not listed falls back to Centered instead of
                    // failing.
                    return MaxSdkBase.BannerPosition.Centered;
            }
        }

        public override void ShowBanner()
        {
            MaxSdkAndroid.ShowBanner(this.BannerId);
            // The shown flag is set only if the load callback has already arrived. If it has not,
            // EmitBannerLoadedEvent later sets both flags.
            if (this.IsBannerLoaded)
            {
                this.IsBannerShown = true;
            }
        }

        public override void HideBanner()
        {
            MaxSdkAndroid.HideBanner(this.BannerId);
        }

        public override void DestroyBanner()
        {
            // Calls to MAX are made only for a banner marked as loaded, so destroying twice or
            // destroying before a load does nothing.
            if (this.IsBannerLoaded)
            {
                MaxSdkAndroid.DestroyBanner(this.BannerId);
                this.IsBannerLoaded = false;
                this.IsBannerShown = false;
            }
        }

        public override void InitInterstitial()
        {
        }

        public override void LoadInterstitial()
        {
            // The loaded flag is not touched here; it becomes true only when
            // OnInterstitialLoadedEvent fires.
            MaxSdkAndroid.LoadInterstitial(this.InterstitialId);
        }

        public override void ShowInterstitial()
        {
            MaxSdkAndroid.ShowInterstitial(this.InterstitialId);
        }

        public override void InitRewardedAd()
        {
        }

        public override void LoadRewardedAd()
        {
            // As with interstitials, readiness is reported through OnRewardedAdLoadedEvent and not
            // by this call.
            MaxSdkAndroid.LoadRewardedAd(this.RewardedVideoId);
        }

        public override void ShowRewardedAd()
        {
            MaxSdkAndroid.ShowRewardedAd(this.RewardedVideoId);
        }
        #endregion
    }
}
