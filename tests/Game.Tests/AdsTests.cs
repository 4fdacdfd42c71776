/*
 * Checks the ad manager end to end in the simulated engine. Each test loads the scene through
 * StartGame or LoadScene and sends banner, interstitial or rewarded requests to AdManager. It then
 * judges the result from the success and error callbacks, from the SDK log lines the Log helper
 * records, and from components in the canvas. The interstitial rules are steered through the
 * stored install time and the total games count, and Interstitial folds one request into "shown"
 * or the error name. Some tests set static MaxSdkAndroid flags or owned products before the scene
 * loads, because the start code in the first frame reads them.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using HyperCasual.Ads;
using HyperCasual.Consent;
using HyperCasual.Store.Purchase;
using HyperCasual.User;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;
using Error = HyperCasual.Ads.AdManager.Error;

namespace Game.Tests
{
    public class AdsTests : EngineTest
    {
        private const string NoAds = Play.Ads.NoAdsProductId;
        /// <summary>
        /// Both are read on every access rather than cached, so after Simulation.Reset and a new
        /// scene load a test gets whatever instance exists at that moment.
        /// </summary>
        private static AdManager Ads => AdManager.Instance;
        /// <summary>
        /// Supplies the placement keys whose rules the interstitial tests probe.
        /// </summary>
        private static DralavelAdManager Placements => DralavelAdManager.Instance;

        // The Debug.Log lines of the ad and billing stand-ins.
        private sealed class Log : IDisposable
        {
            /// <summary>
            /// Messages are kept in arrival order; stack traces and log types are dropped.
            /// </summary>
            private readonly List<string> lines = new List<string>();
            /// <summary>
            /// Subscribes on construction to a static event, so each Log must be disposed (the
            /// tests use using) or its handler would keep collecting lines from later tests.
            /// </summary>
            public Log() { Application.logMessageReceived += Add; }
            private void Add(string condition, string stackTrace, LogType type) => lines.Add(condition);
            /// <summary>
            /// Substring match against any recorded line, so a check may name just a fragment such
            /// as a method name.
            /// </summary>
            public bool Has(string text) => lines.Exists(line => line.Contains(text));
            public void Dispose() { Application.logMessageReceived -= Add; }
        }

        // The scene loaded, with its first frame still to run (the start code runs in it).
        private static void LoadScene() => Simulation.LoadScene(Play.Scene.Build);

        /// <summary>
        /// Writes the install time as the ticks of a UTC instant, formatted with the invariant
        /// culture; secondsAgo 60 places it a minute back and 10 places it ten seconds back.
        /// </summary>
        private static void StoreInstallTime(double secondsAgo) =>
            PlayerPrefs.SetString("HyperCasual.User.InstallTime", DateTime.UtcNow.AddSeconds(-secondsAgo).Ticks.ToString(CultureInfo.InvariantCulture));

        private static void CountPlays(int plays)
        {
            for (int i = 0; i < plays; i++) UserDataManager.Instance.IncrementTotalGames();
        }

        // "shown" when the ad closed and the success callback ran, else the refusal.
        private static string Interstitial(string key)
        {
            // Stays null if neither callback has run by the time the frames below finish.
            string result = null;
            Ads.ShowInterstitialWithKey(key, () => result = "shown", error => result = error.ToString());
            // One frame lets the shown ad close and its callback fire.
            Simulation.Frame();
            Simulation.Run(0.2f); // the next one is preloaded
            return result;
        }

        /// <summary>
        /// Passing true includes inactive children, so components on hidden objects are still
        /// found; the first match under MainCanvas is returned.
        /// </summary>
        private static T InCanvas<T>() where T : Component => GameObject.Find("MainCanvas").GetComponentInChildren<T>(true);

        [Fact]
        public void BannerShowsAtStartInItsReservedAreaAndCanBeHiddenAndDestroyed()
        {
            using var log = new Log();
            StartGame();

            Assert.True(Ads.IsBannerShown);
            Assert.True(log.Has("[AppLovin MAX] CreateBanner(max-banner-android, BottomCenter)"));
            var area = InCanvas<BannerArea>();
            Assert.Equal(150f, ((RectTransform)area.transform).sizeDelta.y); // 440 dpi: factor 3; 1920 px <= 720 * 3
            Assert.True(area.GetComponent<Image>().enabled);

            // Hiding and destroying each reach the SDK as their own call; the shown flag is
            // checked only after the destroy.
            Ads.HideBanner();
            Assert.True(log.Has("[AppLovin MAX] HideBanner(max-banner-android)"));
            Ads.DestroyBanner();
            Assert.True(log.Has("[AppLovin MAX] DestroyBanner(max-banner-android)"));
            Assert.False(Ads.IsBannerShown);
        }

        [Fact]
        public void MediationNamedInTheSettingsLoadsAndShowsThroughItsSdk()
        {
            // Names written with underscores, spaces or hyphens and in mixed case still map to
            // their type.
            Assert.Equal(AdMediationType.ApplovinMax, "Applovin_Max".ConvertToAdMediationType());
            Assert.Equal(AdMediationType.MopubWaterfall, "MoPub Waterfall".ConvertToAdMediationType());
            // A name that matches nothing falls back to the waterfall type.
            Assert.Equal(AdMediationType.MopubWaterfall, "unknown".ConvertToAdMediationType());

            using var log = new Log();
            LoadScene();
            // Switched after the load but before the first frame, so the start code running in
            // that frame initialises the chosen SDK instead of the default one.
            Ads.SetMediationType("mopub-waterfall".ConvertToAdMediationType());
            Simulation.Frame();

            Assert.True(log.Has("[MoPub] InitializeSdk(mopub-banner-android)"));
            Assert.True(Ads.IsBannerShown);
            Assert.True(log.Has("[MoPub] CreateBanner(mopub-banner-android, BottomCenter)"));
            Assert.Equal("shown", Interstitial(Placements.GetAddCoinKey));
            Assert.True(log.Has("[MoPub] ShowInterstitialAd(mopub-interstitial-android)"));
            AdReward paid = null;
            Ads.ShowRewardBasedVideo(reward => paid = reward);
            Simulation.Frame();
            Assert.Equal(1f, paid.Amount);
            // No line from the other SDK appears, so nothing was routed through it.
            Assert.False(log.Has("[AppLovin MAX]"));
        }

        [Fact]
        public void InterstitialShowsAtPlacementsOnlyWhenTheGameRulesHold()
        {
            StartGame();
            // An install a minute back meets the install-time rule, while the open time and play
            // count still fall short.
            StoreInstallTime(60);

            // Before 30 s since open and 3 plays: refused.
            Assert.Equal(nameof(Error.SkippedByConditionToShow), Interstitial(Placements.GetLevelClearKey));
            // Thirty simulated seconds pass the since-open threshold.
            Simulation.Run(30f);
            // Set back only for the next request, then restored to a minute.
            StoreInstallTime(10);
            Assert.Equal(nameof(Error.SkippedByConditionToShow), Interstitial(Placements.GetCrashKey)); // under 45 s since install
            StoreInstallTime(60);
            // This show also starts the 30 s gap that refuses the next placement.
            Assert.Equal("shown", Interstitial(Placements.GetCrashKey));
            Assert.Equal(nameof(Error.SkippedByConditionToShow), Interstitial(Placements.GetSubmergedKey)); // under 30 s since the last

            // 3 plays since the last interstitial are enough for the failure placements, ChangeCar needs 4.
            CountPlays(3);
            Assert.Equal(nameof(Error.SkippedByConditionToShow), Interstitial(Placements.GetChangeCarKey));
            Assert.Equal("shown", Interstitial(Placements.GetFrameOutKey));
            // Four further plays after the FrameOut show let ChangeCar through.
            CountPlays(4);
            Assert.Equal("shown", Interstitial(Placements.GetChangeCarKey));
        }

        [Fact]
        public void InterstitialIsPreloadedAgainAfterItCloses()
        {
            StartGame();
            Assert.True(Ads.IsInterstitialLoaded());

            string result = null;
            Ads.ShowInterstitialWithKey(Placements.GetAddCoinKey, () => result = "shown", error => result = error.ToString());
            Simulation.Frame();
            Assert.Equal("shown", result);
            // Asked again in the same instant, before any time passes, the used ad has not yet
            // been replaced; a null success callback is accepted.
            Ads.ShowInterstitialWithKey(Placements.GetAddCoinKey, null, error => result = error.ToString());
            Assert.Equal(nameof(Error.NotLoadedYet), result);

            // 0.2 s of simulated time is enough for the reload.
            Simulation.Run(0.2f);
            Assert.True(Ads.IsInterstitialLoaded());
        }

        [Fact]
        public void TapOnTheTitleCountsAPlay()
        {
            var game = StartGame();
            game.Execute("tap");
            Assert.Equal(1, UserDataManager.Instance.GetTotalGames());
        }

        [Fact]
        public void RewardedPaysWhenWatchedAndFailsWhenSkipped()
        {
            StartGame();
            Assert.True(Ads.IsRewardBasedVideoLoaded());

            AdReward paid = null;
            Error? failed = null;
            Ads.ShowRewardBasedVideoWithKey(Placements.GetAddCoinKey, reward => paid = reward, error => failed = error);
            Assert.False(Ads.IsRewardBasedVideoLoaded()); // used up by the show
            Simulation.Frame();
            Assert.Equal(1f, paid.Amount);
            Assert.Null(failed);

            Simulation.Run(0.2f);
            Assert.True(Ads.IsRewardBasedVideoLoaded());
            paid = null;
            // From here the rewarded view ends as skipped: the reward callback stays silent and
            // the error callback gets SkippedByUser.
            MaxSdkAndroid.UserSkipsRewardedAds = true;
            Ads.ShowRewardBasedVideo(reward => paid = reward, error => failed = error);
            Simulation.Frame();
            Assert.Null(paid);
            Assert.Equal(Error.SkippedByUser, failed);
        }

        [Fact]
        public void AdsWaitForTheConsentDecision()
        {
            using var log = new Log();
            // The scene is loaded but its first frame has not run, so consent is still undecided
            // when the banner is asked for.
            LoadScene();
            Error? refused = null;
            Ads.ShowBanner(null, error => refused = error);
            Assert.Equal(Error.NotDecidedConsent, refused); // and the request starts the check: MAX reports no consent needed
            Assert.True(ConsentManager.Instance.IsDecided);
            Assert.True(log.Has("setAdMobPersonalized"));

            Simulation.Frame();
            Assert.True(Ads.IsBannerShown);
        }

        [Fact]
        public void WhereConsentAppliesAdsWaitForTheUsersConsentAndTheSdksGetIt()
        {
            using var log = new Log();
            // Set before the load so the consent check at start finds that consent applies and
            // leaves it undecided.
            MaxSdkAndroid.ConsentDialogStateOfUser = MaxSdkBase.ConsentDialogState.Applies;
            LoadScene();
            Simulation.Frame();

            Assert.False(ConsentManager.Instance.IsDecided);
            Assert.False(Ads.IsBannerShown);
            Assert.Equal(nameof(Error.NotDecidedConsent), Interstitial(Placements.GetAddCoinKey));
            Error? failed = null;
            Ads.ShowRewardBasedVideo(null, error => failed = error);
            Simulation.Frame();
            Assert.Equal(Error.NotDecidedConsent, failed); // refused, not closed as a skipped view
            // While consent is undecided the ad SDK gets non-personalised ads and no consent
            // value.
            Assert.True(log.Has("setAdMobNonPersonalized"));
            Assert.False(log.Has("SetHasUserConsent"));

            // Next launch, after the player consented to the publisher's request.
            Simulation.Reset();
            // Set again after the reset so the second launch also runs where consent applies.
            MaxSdkAndroid.ConsentDialogStateOfUser = MaxSdkBase.ConsentDialogState.Applies;
            // The stored decision that the second launch reads at start.
            PlayerPrefs.SetInt("GeishaConsent", (int)Ternary.True);
            LoadScene();
            Simulation.Frame();

            // The stored consent reaches the SDK as true, and ads turn personalised.
            Assert.True(log.Has("[AppLovin MAX] SetHasUserConsent(True)"));
            Assert.True(log.Has("setAdMobPersonalized"));
            Assert.True(ConsentManager.Instance.IsDecided);
            Assert.True(Ads.IsBannerShown);
        }

        [Fact]
        public void AdsRunUnpaidAndStopWhenTheNoAdsPurchaseCompletes()
        {
            using var log = new Log();
            StartGame();
            Assert.False(PurchaseManager.Instance.HasProduct(NoAds));
            Assert.True(Ads.IsBannerShown);

            CodelessIAPStoreListener.Instance.SetOwnedForTest(NoAds); // the purchase completes: AdsButton destroys the banner

            Assert.True(log.Has("[AppLovin MAX] DestroyBanner(max-banner-android)"));
            Assert.False(Ads.IsBannerShown);
            Error? refused = null;
            Ads.ShowBanner(null, error => refused = error);
            // Ads refused after the purchase report SkippedByProduct rather than a load or consent
            // error.
            Assert.Equal(Error.SkippedByProduct, refused);
            Assert.Equal(nameof(Error.SkippedByProduct), Interstitial(Placements.GetAddCoinKey));
            AdReward paid = null;
            // Rewarded videos are not blocked by the purchase: the reward still arrives.
            Ads.ShowRewardBasedVideo(reward => paid = reward);
            Simulation.Frame();
            Assert.NotNull(paid);
        }

        [Fact]
        public void OwnedNoAdsHidesTheBannerAreaAndTintsTheRestoreIcon()
        {
            using var log = new Log();
            // Owned before the scene loads, so the start code sees the purchase from its first
            // frame.
            CodelessIAPStoreListener.Instance.SetOwnedForTest(NoAds);
            LoadScene();
            Simulation.Frame();

            Assert.False(Ads.IsBannerShown);
            // Neither a banner nor an interstitial was ever requested from the SDK.
            Assert.False(log.Has("CreateBanner"));
            Assert.False(log.Has("LoadInterstitial"));
            Assert.False(InCanvas<BannerArea>().GetComponent<Image>().enabled);
            var restore = InCanvas<RestoreIAPButton>();
            // Both private fields are read by reflection; if either is renamed, GetField returns
            // null and the GetValue call throws.
            var icon = (Component)typeof(RestoreIAPButton).GetField("icon", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(restore);
            var active = (Color)typeof(RestoreIAPButton).GetField("activeColor", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(restore);
            // The owned state shows as the icon's image tinted with activeColor.
            Assert.Equal(active, icon.GetComponent<Image>().color);
        }
    }
}
