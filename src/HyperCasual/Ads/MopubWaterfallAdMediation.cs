/*
 * Adapts the MoPub SDK to AdMediation. InitSdk sets the type, subscribes MoPubManager's banner,
 * interstitial and rewarded video events to the base Emit methods, and then starts the SDK with a
 * single unit id chosen by GetAnyId from the AdManager settings. Load, Show, Hide and Destroy pass
 * the configured ids to MoPub and keep the banner flags in step with those events.
 */
namespace HyperCasual.Ads
{
    using System;
    using UnityEngine;
    using Object = UnityEngine.Object;

    /// <summary>
    /// MoPub mediation sdk data.
    /// </summary>
    [Serializable]
    internal class MopubWaterfallAdMediation : AdMediation
    {
        #region override Methods

        public override void InitSdk()
        {
            this.Type = AdMediationType.MopubWaterfall;
            this.Init();
        }

        /// <summary>
        /// MoPub runs the waterfall of networks itself; the app starts its SDK with any one ad unit id
        /// and listens to its events. Like MAX, the handlers are added before the SDK starts.
        /// </summary>
        private void Init()
        {
            // The banner height supplied by MoPub is dropped; the base event carries only the unit
            // id.
            MoPubManager.OnAdLoadedEvent += (unitId, height) => this.EmitBannerLoadedEvent(unitId);
            MoPubManager.OnAdFailedEvent += (unitId, error) => this.EmitBannerFailedEvent(unitId, "Failed:" + error);

            MoPubManager.OnInterstitialLoadedEvent += (unitId) => this.EmitInterstitialLoadedEvent(unitId);
            MoPubManager.OnInterstitialShownEvent += (unitId) => this.EmitInterstitialShownEvent(unitId);
            // Dismissal maps to the hidden event, which clears both loaded and shown, so a new
            // LoadInterstitial is needed before the next show.
            MoPubManager.OnInterstitialDismissedEvent += (unitId) => this.EmitInterstitialHiddenEvent(unitId);
            MoPubManager.OnInterstitialFailedEvent += (unitId, error) => this.EmitInterstitialFailedEvent(unitId, "Failed:" + error);

            MoPubManager.OnRewardedVideoLoadedEvent += (unitId) => this.EmitRewardedAdLoadedEvent(unitId);
            MoPubManager.OnRewardedVideoShownEvent += (unitId) => this.EmitRewardedAdShownEvent(unitId);
            // Label and amount arrive as separate values and are packed into one AdReward.
            MoPubManager.OnRewardedVideoReceivedRewardEvent += (unitId, label, amount) => this.EmitRewardedAdReceivedRewardEvent(unitId, new AdReward(label, amount));
            MoPubManager.OnRewardedVideoClosedEvent += (unitId) => this.EmitRewardedAdHiddenEvent(unitId);
            MoPubManager.OnRewardedVideoFailedEvent += (unitId, error) => this.EmitRewardedAdFailedEvent(unitId, "Failed:" + error);

            var anyId = this.GetAnyId();
            // GetAnyId returns null when no ad type in use has an id. The SDK is then not started,
            // but the handlers above stay subscribed.
            if (anyId != null)
            {
                MoPub.InitializeSdk(anyId);
            }
        }

        public override void LoadBanner(AdPosition position)
        {
            // Cleared before the request, so the loaded event of this banner sets it again.
            this.IsBannerLoaded = false;
            // The position is converted by name. For example, AdPosition.TopLeft becomes "TopLeft"
            // and is parsed as MoPub.AdPosition.TopLeft. A name that MoPub's enum lacks makes
            // Enum.Parse throw.
            MoPub.CreateBanner(this.BannerId, (MoPub.AdPosition)Enum.Parse(typeof(MoPub.AdPosition), position.ToString()));
        }

        public override void ShowBanner()
        {
            MoPub.ShowBanner(this.BannerId, true);
            // The shown flag is set only after a banner has loaded. Otherwise the loaded event
            // sets it later.
            if (this.IsBannerLoaded)
            {
                this.IsBannerShown = true;
            }
        }

        public override void HideBanner()
        {
            // Hiding is done through ShowBanner with false, and the shown flag is cleared here
            // directly instead of waiting for an event.
            MoPub.ShowBanner(this.BannerId, false);
            this.IsBannerShown = false;
        }

        public override void DestroyBanner()
        {
            // Only a loaded banner is destroyed, so repeated calls after the first do nothing.
            if (this.IsBannerLoaded)
            {
                MoPub.DestroyBanner(this.BannerId);
                this.IsBannerLoaded = false;
                this.IsBannerShown = false;
            }
        }

        public override void LoadInterstitial()
        {
            MoPub.RequestInterstitialAd(this.InterstitialId);
        }

        public override void ShowInterstitial()
        {
            MoPub.ShowInterstitialAd(this.InterstitialId);
        }

        public override void LoadRewardedAd()
        {
            MoPub.RequestRewardedVideo(this.RewardedVideoId);
        }

        public override void ShowRewardedAd()
        {
            MoPub.ShowRewardedVideo(this.RewardedVideoId);
        }
        #endregion

        #region private Method

        /// <summary>
        /// Get the first unit id that is in use.
        /// </summary>
        /// <returns>Not empty Unit Id.</returns>
        private string GetAnyId()
        {
            // AdManager's settings decide which ad types are in use.
            var manager = SettingsObject<AdManager>.Instance;
            // Banner is checked first, then interstitial, then rewarded. For example, if banners
            // are unused and the interstitial id is set, the interstitial id is returned.
            if (manager.UsesBanner && !string.IsNullOrEmpty(this.BannerId))
            {
                return this.BannerId;
            }
            else if (manager.UsesInterstitial && !string.IsNullOrEmpty(this.InterstitialId))
            {
                return this.InterstitialId;
            }
            else if (manager.UsesRewardBasedVideo && !string.IsNullOrEmpty(this.RewardedVideoId))
            {
                return this.RewardedVideoId;
            }

            // This is reached when every ad type is unused or has an empty id.
            Debug.LogError("You should remove AdManager's ScriptableObject if you don't show ads.");
            return null;
        }
        #endregion
    }
}
