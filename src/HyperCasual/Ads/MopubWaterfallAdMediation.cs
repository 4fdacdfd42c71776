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
            // Type is set again so an instance built outside Clone still reports MopubWaterfall.
            this.Type = AdMediationType.MopubWaterfall;
            this.Init();
        }

        private void Init()
        {
        }
        #endregion

        #region private Method

        /// <summary>
        /// Get the first unit id that is in use.
        /// </summary>
        /// <returns>Not empty Unit Id.</returns>
        private string GetAnyId()
        {
            // Ids are tried in a fixed order: banner, then interstitial, then rewarded. The first
            // id that is both in use and non-empty is returned.
            var manager = SettingsObject<AdManager>.Instance;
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

            Debug.LogError("You should remove AdManager's ScriptableObject if you don't show ads.");
            // Null means no used format has an id. Callers must handle it.
            return null;
        }
        #endregion
    }
}
