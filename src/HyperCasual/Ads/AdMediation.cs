namespace HyperCasual.Ads
{
    using HyperCasual.Attributes;
    using System;
    using UnityEngine;

    /// <summary>
    /// Base class of mediation sdk data.
    /// </summary>
    public abstract class AdMediation
    {
        #region Serailized Field

        /// <summary>
        /// Gets or sets mediation type.
        /// </summary>
        [SerializeField]
        [Disable]
        public AdMediationType Type;

        /// <summary>
        /// Gets or sets current Unity Platform.
        /// </summary>
        [SerializeField]
        [Disable]
        public RuntimePlatform Platform;

        /// <summary>
        /// Gets or sets Banner Ad Unit ID.
        /// </summary>
        public string BannerId = "";

        /// <summary>
        /// Gets or sets Interstitial ID.
        /// </summary>
        public string InterstitialId = "";

        /// <summary>
        /// Gets or sets Rewarded Video Ad ID.
        /// </summary>
        public string RewardedVideoId = "";

        #endregion

        #region Property

        /// <summary>
        /// Gets a value indicating whether loaded banner.
        /// </summary>
        public bool IsBannerLoaded { get; protected set; }

        /// <summary>
        /// Gets a value indicating whether showing banner.
        /// </summary>
        public bool IsBannerShown { get; protected set; }

        #endregion

        #region overrideMethod

        ///--------------------BANNER--------------------

        /// <summary>
        /// Emits Banner loaded event.
        /// </summary>
        /// <param name="unitId">Banner view unit id.</param>
        protected void EmitBannerLoadedEvent(string unitId)
        {
            // Loading a banner also marks it as shown. Both flags are set before handlers run, so
            // a handler that reads IsBannerLoaded or IsBannerShown already sees true.
            this.IsBannerLoaded = true;
            this.IsBannerShown = true;
            this.OnBannerLoaded?.Invoke(unitId);
        }

        /// <summary>
        /// Emits Banner clicked event.
        /// </summary>
        /// <param name="unitId">Banner view unit id.</param>
        protected void EmitBannerClickedEvent(string unitId)
        {
            // Clicks change no state. Only the handlers are notified.
            this.OnBannerClicked?.Invoke(unitId);
        }

        /// <summary>
        /// Emits Banner failed event.
        /// </summary>
        /// <param name="unitId">Banner view unit id.</param>
        /// <param name="error">Banner error.</param>
        protected void EmitBannerFailedEvent(string unitId, string error)
        {
            // Both flags are cleared before DestroyBanner and before handlers run. A handler that
            // reacts to the failure sees the banner as neither loaded nor shown.
            this.IsBannerLoaded = false;
            this.IsBannerShown = false;
            // The banner is torn down on every failure, so the next attempt starts again from
            // LoadBanner rather than from ShowBanner.
            this.DestroyBanner();
            this.OnBannerFailed?.Invoke(unitId, error);
        }

        ///--------------------INTERSTITIAL--------------------

        /// <summary>
        /// Gets a value indicating whether loaded interstitial.
        /// </summary>
        public bool IsInterstitialLoaded { get; protected set; }

        /// <summary>
        /// Gets a value indicating whether showing interstitial.
        /// </summary>
        public bool IsInterstitialShown { get; protected set; }

        /// <summary>
        /// Emits Interstitial loaded event.
        /// </summary>
        /// <param name="unitId">Interstitial unit id.</param>
        protected void EmitInterstitialLoadedEvent(string unitId)
        {
            // This is the only place that sets IsInterstitialLoaded to true. Callers can test this
            // flag before ShowInterstitial.
            this.IsInterstitialLoaded = true;
            this.OnInterstitialLoaded?.Invoke(unitId);
        }

        /// <summary>
        /// Emits Interstitial shown event.
        /// </summary>
        /// <param name="unitId">Interstitial unit id.</param>
        protected void EmitInterstitialShownEvent(string unitId)
        {
            // IsInterstitialShown stays true until a hidden or failed event clears it.
            this.IsInterstitialShown = true;
            this.OnInterstitialShown?.Invoke(unitId);
        }

        /// <summary>
        /// Emits Interstitial clicked event.
        /// </summary>
        /// <param name="unitId">Interstitial unit id.</param>
        protected void EmitInterstitialClickedEvent(string unitId)
        {
            this.OnInterstitialClicked?.Invoke(unitId);
        }

        /// <summary>
        /// Emits Interstitial hidden event.
        /// </summary>
        /// <param name="unitId">Interstitial unit id.</param>
        protected void EmitInterstitialHiddenEvent(string unitId)
        {
            // Closing an interstitial also clears the loaded flag, so each loaded interstitial is
            // shown at most once. LoadInterstitial must run again before the next show.
            this.IsInterstitialLoaded = false;
            this.IsInterstitialShown = false;
            this.OnInterstitialHidden?.Invoke(unitId);
        }

        /// <summary>
        /// Emits Interstitial failed event.
        /// </summary>
        /// <param name="unitId">Interstitial unit id.</param>
        /// <param name="error">Interstitial error.</param>
        protected void EmitInterstitialFailedEvent(string unitId, string error)
        {
            // Load failures and display failures both arrive here, and both leave the interstitial
            // unloaded and not shown.
            this.IsInterstitialLoaded = false;
            this.IsInterstitialShown = false;
            this.OnInterstitialFalied?.Invoke(unitId, error);
        }

        ///--------------------REWARDED AD--------------------
        /// <summary>
        /// Gets a value indicating whether loaded rewarded ad.
        /// </summary>
        public bool IsRewardedAdLoaded { get; protected set; }

        /// <summary>
        /// Gets a value indicating whether showing rewarded ad.
        /// </summary>
        public bool IsRewardedAdShown { get; protected set; }

        /// <summary>
        /// Emits RewardedAd loaded event.
        /// </summary>
        /// <param name="unitId">RewardedAd unit id.</param>
        protected void EmitRewardedAdLoadedEvent(string unitId)
        {
            // This is the only place that sets IsRewardedAdLoaded to true. Callers can test this
            // flag before ShowRewardedAd.
            this.IsRewardedAdLoaded = true;
            this.OnRewardedAdLoaded?.Invoke(unitId);
        }

        /// <summary>
        /// Emits RewardedAd shown event.
        /// </summary>
        /// <param name="unitId">RewardedAd unit id.</param>
        protected void EmitRewardedAdShownEvent(string unitId)
        {
            // IsRewardedAdShown stays true until a hidden or failed event clears it.
            this.IsRewardedAdShown = true;
            this.OnRewardedAdShown?.Invoke(unitId);
        }

        /// <summary>
        /// Emits RewardedAd clicked event.
        /// </summary>
        /// <param name="unitId">RewardedAd unit id.</param>
        protected void EmitRewardedAdClickedEvent(string unitId)
        {
            this.OnRewardedAdClicked?.Invoke(unitId);
        }

        /// <summary>
        /// Emits RewardedAd hidden event.
        /// </summary>
        /// <param name="unitId">RewardedAd unit id.</param>
        protected void EmitRewardedAdHiddenEvent(string unitId)
        {
            // Closing a rewarded ad also clears the loaded flag, so each one is shown at most
            // once. LoadRewardedAd must run again before the next show.
            this.IsRewardedAdLoaded = false;
            this.IsRewardedAdShown = false;
            this.OnRewardedAdHidden?.Invoke(unitId);
        }

        /// <summary>
        /// Emits RewardedAd receivedReware event.
        /// </summary>
        /// <param name="unitId">RewardedAd unit id.</param>
        /// <param name="reward">Rewareded ad rewards.</param>
        protected void EmitRewardedAdReceivedRewardEvent(string unitId, AdReward reward)
        {
            // The reward event changes no flags. It is separate from the hidden event, so handlers
            // must not assume any order between granting the reward and closing the ad.
            this.OnRewardedAdReceivedReward?.Invoke(unitId, reward);
        }

        /// <summary>
        /// Emits RewardedAd error event.
        /// </summary>
        /// <param name="unitId">RewardedAd unit id.</param>
        /// <param name="error">RewardedAd error.</param>
        protected void EmitRewardedAdFailedEvent(string unitId, string error)
        {
            // Load failures and display failures both arrive here. Both leave the rewarded ad
            // unloaded and not shown.
            this.IsRewardedAdLoaded = false;
            this.IsRewardedAdShown = false;
            this.OnRewardedAdFalied?.Invoke(unitId, error);
        }
        #endregion
        #region event delegate

        /// <summary>
        /// Event handler which is called when load a adview.
        /// </summary>
        /// <param name="unitId">Ad unit id.</param>
        public delegate void OnLoadedHandler(string unitId);

        /// <summary>
        /// Event handler which is called when adview is clicked.
        /// </summary>
        /// <param name="unitId">Ad unit id.</param>
        public delegate void OnClickedHandler(string unitId);

        /// <summary>
        /// Event handler which is called when adview is shown.
        /// </summary>
        /// <param name="unitId">Ad unit id.</param>
        public delegate void OnShownHandler(string unitId);

        /// <summary>
        /// Event handler which is called when adview is hidden.
        /// </summary>
        /// <param name="unitId">Ad unit id.</param>
        public delegate void OnHiddenHandler(string unitId);

        /// <summary>
        /// Event handler which is called when ad received reward.
        /// </summary>
        /// <param name="unitId">Ad unit id.</param>
        /// <param name="reward">Rewareded ad rewards.</param>
        public delegate void OnReceivedRewaredHandler(string unitId, AdReward reward);

        /// <summary>
        /// Event handler which is called when some error has occurred in mediation system.
        /// </summary>
        /// <param name="unitId">Ad unit id.</param>
        /// <param name="error">Error message.</param>
        public delegate void OnFailedHandler(string unitId, string error);

        #region BannerAd Event Callbacks

        /// <summary>
        /// Occurs when banner loaded.
        /// </summary>
        public event OnLoadedHandler OnBannerLoaded;

        /// <summary>
        /// Occurs when banner clicked.
        /// </summary>
        public event OnClickedHandler OnBannerClicked;

        /// <summary>
        /// Occurs when banner falied.
        /// </summary>
        public event OnFailedHandler OnBannerFailed;
        #endregion

        #region Interstitial Event Callbacks

        /// <summary>
        /// Occurs when interstital loaded.
        /// </summary>
        public event OnLoadedHandler OnInterstitialLoaded;

        /// <summary>
        /// Occurs when interstital shown.
        /// </summary>
        public event OnShownHandler OnInterstitialShown;

        /// <summary>
        /// Occurs when interstital clicked.
        /// </summary>
        public event OnClickedHandler OnInterstitialClicked;

        /// <summary>
        /// Occurs when interstital hidden.
        /// </summary>
        public event OnHiddenHandler OnInterstitialHidden;

        /// <summary>
        /// Occurs when interstital falied.
        /// </summary>
        public event OnFailedHandler OnInterstitialFalied;
        #endregion

        #region RewardedAd Event Callbacks

        /// <summary>
        /// Occurs when rewareded loaded.
        /// </summary>
        public event OnLoadedHandler OnRewardedAdLoaded;

        /// <summary>
        /// Occurs when rewareded shown.
        /// </summary>
        public event OnShownHandler OnRewardedAdShown;

        /// <summary>
        /// Occurs when rewareded clicked.
        /// </summary>
        public event OnClickedHandler OnRewardedAdClicked;

        /// <summary>
        /// Occurs when rewareded hidden.
        /// </summary>
        public event OnHiddenHandler OnRewardedAdHidden;

        /// <summary>
        /// Occurs when rewareded received reward.
        /// </summary>
        public event OnReceivedRewaredHandler OnRewardedAdReceivedReward;

        /// <summary>
        /// Occurs when rewareded falied.
        /// </summary>
        public event OnFailedHandler OnRewardedAdFalied;
        #endregion
        #endregion

        #region public Method

        /// <summary>
        /// Trim whitespace from unit ids.
        /// </summary>
        public void Trim()
        {
            // Each id must be non-null, or Trim throws. The field initializers start them as empty
            // strings.
            this.BannerId = this.BannerId.Trim();
            this.InterstitialId = this.InterstitialId.Trim();
            this.RewardedVideoId = this.RewardedVideoId.Trim();
        }

        /// <summary>
        /// Check valid unit id.
        /// </summary>
        /// <param name="manager">Ads manager which have what ads to use.</param>
        /// <returns> valid unit id.</returns>
        public bool IsValid(AdManager manager)
        {
            // Only the formats the manager uses are checked, so an empty id is accepted for an
            // unused format. A whitespace-only id such as "  " passes this test unless Trim ran
            // first.
            if (manager.UsesBanner && string.IsNullOrEmpty(this.BannerId))
            {
                return false;
            }

            if (manager.UsesInterstitial && string.IsNullOrEmpty(this.InterstitialId))
            {
                return false;
            }

            if (manager.UsesRewardBasedVideo && string.IsNullOrEmpty(this.RewardedVideoId))
            {
                return false;
            }

            // This also returns true when the manager uses no format at all.
            return true;
        }

        #region BaseMethod

        /// <summary>
        /// init mediation.
        /// </summary>
        public virtual void InitSdk()
        {
        }

        ///--------------------BANNER--------------------

        /// <summary>
        /// Initialize banner ad.
        /// </summary>
        public virtual void InitBanner()
        {
        }

        /// <summary>
        /// Load banner ad to screen.
        /// </summary>
        /// <param name="position">Banner position.</param>
        public virtual void LoadBanner(AdPosition position)
        {
        }

        /// <summary>
        /// Show banner.
        /// </summary>
        public virtual void ShowBanner()
        {
        }

        /// <summary>
        /// Hide banner.
        /// </summary>
        public virtual void HideBanner()
        {
        }

        /// <summary>
        /// Destroy banner.
        /// </summary>
        public virtual void DestroyBanner()
        {
        }

        ///--------------------INTERSTITIAL--------------------

        /// <summary>
        /// Initialize interstitial ad.
        /// </summary>
        public virtual void InitInterstitial()
        {
        }

        /// <summary>
        /// Load interstitial ad.
        /// </summary>
        public virtual void LoadInterstitial()
        {
        }

        /// <summary>
        /// Show interstitial.
        /// </summary>
        public virtual void ShowInterstitial()
        {
        }

        ///--------------------REWARDED AD--------------------

        /// <summary>
        /// Initialize rewarded ad.
        /// </summary>
        public virtual void InitRewardedAd()
        {
        }

        /// <summary>
        /// Load rewarded ad.
        /// </summary>
        public virtual void LoadRewardedAd()
        {
        }

        /// <summary>
        /// Show rewarded ad.
        /// </summary>
        public virtual void ShowRewardedAd()
        {
        }

        #endregion
        #endregion

        #region Reload Methods

        /// <summary>
        /// Convert to string.
        /// </summary>
        public override string ToString()
        {
            // Empty ids show as blanks, for example "SDK [B:abc, I:, R:xyz]".
            return $"SDK [B:{this.BannerId}, I:{this.InterstitialId}, R:{this.RewardedVideoId}]";
        }

        /// <summary>
        /// Clone to an instance of the class matching the mediation type.
        /// </summary>
        /// <returns> Class of selected Type.</returns>
        public AdMediation Clone()
        {
            // The concrete subclass is chosen by Type, and Type is written explicitly on the copy.
            // Platform and the three ids are copied; the loaded and shown flags and event
            // subscriptions are not.
            switch (this.Type)
            {
                case AdMediationType.MopubWaterfall:
                    return new MopubWaterfallAdMediation()
                    {
                        Type = AdMediationType.MopubWaterfall,
                        Platform = this.Platform,
                        BannerId = this.BannerId,
                        InterstitialId = this.InterstitialId,
                        RewardedVideoId = this.RewardedVideoId
                    };
                case AdMediationType.ApplovinMax:
                    return new ApplovinMaxAdMediation()
                    {
                        Type = AdMediationType.ApplovinMax,
                        Platform = this.Platform,
                        BannerId = this.BannerId,
                        InterstitialId = this.InterstitialId,
                        RewardedVideoId = this.RewardedVideoId
                    };
            }

            // Any Type without a case above gives null, so callers must handle a null result.
            return null;
        }
        #endregion
    }
}
