using UnityEngine;

namespace HyperCasual.Ads
{
    /// <summary>
    /// Shows the rewarded video for AdManager. The video is shown through the mediation, whose
    /// reward event reaches AdManager before its hidden event, so a watched video counts as a
    /// success. With nothing loaded, or before consent is decided, the request is closed at once
    /// without a reward, so the caller's failure callback runs.
    /// </summary>
    public class ShowRewardVideoManage
    {
        static ShowRewardVideoManage instance;
        public static ShowRewardVideoManage Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new ShowRewardVideoManage();
                }
                return instance;
            }
        }

        public void ShowRewardVideo()
        {
            var manager = AdManager.Instance;
            var mediation = manager.adMediation;
            if (mediation == null)
            {
                Debug.LogWarning("ShowRewardVideo: the ad mediation is not initialized yet.");
                return;
            }

            // Like the banner and the interstitial, a rewarded ad waits for the consent decision.
            var consent = HyperCasual.Consent.ConsentManager.Instance;
            if (!consent.IsDecided) consent.Init();

            if (mediation.IsRewardedAdLoaded && consent.IsDecided)
            {
                mediation.ShowRewardedAd();
            }
            else
            {
                manager.OnRewardedAdHidden(mediation.RewardedVideoId);
            }
        }
    }
}
