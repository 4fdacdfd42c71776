// The ad side of the scene: the settings assets of the ads, consent, purchases and rating, and the
// no-ads product on the purchase button, as the Unity project's assets and scene would hold them.
using HyperCasual.Ads;
using HyperCasual.Consent;
using HyperCasual.Store.Purchase;
using HyperCasual.Store.Rate;
using System.Reflection;
using UnityEngine;

namespace Play
{
    internal static class Ads
    {
        public const string NoAdsProductId = "trafficrun-noads";

        public static void Build()
        {
            var ads = ScriptableObject.CreateInstance<AdManager>();
            Wiring.Set(ads, "mediationType", AdMediationType.ApplovinMax);
            // The ad unit ids typed into the Android entries (their Type and Platform come with the asset, read-only).
            SetIds(ads, "mopubAdIdsForAndroid", "mopub-banner-android", "mopub-interstitial-android", "mopub-rewarded-android");
            SetIds(ads, "maxAdIdsForAndroid", "max-banner-android", "max-interstitial-android", "max-rewarded-android");
            // The no-ads purchase stops banners and interstitials; rewarded videos stay, as the player asks for them.
            Wiring.Set(ads, "unityProductIdsForStopLoadingBanner", new[] { NoAdsProductId });
            Wiring.Set(ads, "unityProductIdsForStopLoadingInterstitial", new[] { NoAdsProductId });
            Wiring.Set(ads, "unityProductIdsForStopLoadingRewardBasedVideo", new string[0]);
            Simulation.AddResource(nameof(AdManager), ads);
            Simulation.AddResource(nameof(ConsentManager), ScriptableObject.CreateInstance<ConsentManager>());
            Simulation.AddResource(nameof(PurchaseManager), ScriptableObject.CreateInstance<PurchaseManager>());
            Simulation.AddResource(nameof(RateManager), ScriptableObject.CreateInstance<RateManager>());

            if (Object.FindObjectOfType<DralavelAdManager>() == null)
            {
                new GameObject(nameof(DralavelAdManager)).AddComponent<DralavelAdManager>();
            }

            // The remove-ads button (Ui.cs) buys the no-ads product; its completion reaches AdsButton.
            var canvas = GameObject.Find("MainCanvas");
            if (canvas == null) return;
            foreach (var adsButton in canvas.GetComponentsInChildren<AdsButton>(true))
            {
                var purchase = adsButton.GetComponentInChildren<PurchaseButton>(true);
                if (purchase == null) continue;
                Wiring.Set(purchase, "productId", NoAdsProductId);
                purchase.onPurchaseComplete.AddListener(_ => adsButton.OnPurchaseComplete());
            }
        }

        private static void SetIds(AdManager ads, string entry, string banner, string interstitial, string rewarded)
        {
            var ids = (AdMediation)typeof(AdManager).GetField(entry, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(ads);
            ids.BannerId = banner;
            ids.InterstitialId = interstitial;
            ids.RewardedVideoId = rewarded;
        }
    }
}
