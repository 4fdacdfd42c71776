/*
 * Checks the services the game starts with: the analytics adapters, cross-promotion and
 * re-engagement notifications. Every message logged while the test object exists is gathered in
 * log, and the tests assert on the lines each service writes when called. ScheduledNotifications
 * parses the scheduling lines back into records. WaitForRemoteConfig pumps frames until the
 * re-engagement value has been read, which the notification tests need before they pause.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using System.Threading;
using Dralavel;
using Firebase.RemoteConfig;
using HyperCasual;
using HyperCasual.Analytics;
using HyperCasual.Analytics.Adapters;
using HyperCasual.CrossPromotion;
using HyperCasual.Notification;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;
using Xunit;

namespace Game.Tests
{
    // Analytics, cross-promotion and re-engagement notifications started with the game; the service
    // stand-ins log what they receive, and the tests read that log.
    public class ServicesTests : EngineTest, IDisposable
    {
        private readonly List<string> log = new List<string>();

        public ServicesTests()
        {
            Application.logMessageReceived += Collect;
        }

        private void Collect(string message, string stackTrace, LogType type)
        {
            // Additions lock the list so that log calls arriving from another thread cannot
            // corrupt it.
            lock (log) { log.Add(message); }
        }

        void IDisposable.Dispose()
        {
            // The handler is unhooked first, so nothing logged during teardown reaches this test's
            // list.
            Application.logMessageReceived -= Collect;
            Dispose();
        }

        /// <summary>
        /// Badge is -1 when the scheduling line carries no badge.
        /// </summary>
        private record Scheduled(int Id, DateTime At, string Title, string Text, int Badge);

        private List<Scheduled> ScheduledNotifications()
        {
            // Captures the id, the time as yyyy-MM-dd HH:mm:ss, the title, the text and an
            // optional badge. Lines that do not match are skipped, and the records keep log order.
            var pattern = new Regex("ScheduleNotification\\(id (\\d+) at ([^,]+), title \"([^\"]*)\", text \"([^\"]*)\"(?:, badge (\\d+))?\\)");
            return log.Select(l => pattern.Match(l)).Where(m => m.Success).Select(m => new Scheduled(
                int.Parse(m.Groups[1].Value),
                DateTime.ParseExact(m.Groups[2].Value, "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture),
                m.Groups[3].Value, m.Groups[4].Value,
                m.Groups[5].Success ? int.Parse(m.Groups[5].Value) : -1)).ToList();
        }

        // The remote config answers on a worker thread and the game takes it up in a later Update.
        private void WaitForRemoteConfig()
        {
            // Runs up to 500 rounds of a 2 ms sleep and one frame, stopping at the first log line
            // showing the reengagement value was read. On timeout it returns without failing, and
            // the later asserts report the problem.
            for (var i = 0; i < 500 && !log.Any(l => l.Contains("GetValue(reengagement)")); i++)
            {
                Thread.Sleep(2);
                Simulation.Frame();
            }
        }

        [Fact]
        public void GameAndAdEventsReachTheAdaptersAndAClearedRunSendsItsPlayRecord()
        {
            var game = StartGame();
            game.Execute("tap");
            game.Execute("hold 1");
            SkinDataManager.Instance.Unlock("Skin_Test", "TestCar");
            GameManager.Instance.LevelClear();

            foreach (var adapter in new[] { "[Firebase Analytics] LogEvent(", "[Facebook] LogAppEvent(", "[Unity Analytics] CustomEvent(" })
            {
                // Each of the three adapters must receive the banner event, the skin event and a
                // successful play record for level Normal:000000. The Facebook adapter uses its
                // own fb_ parameter names, and Tenjin gets none of these events.
                Assert.Contains(log, l => l.StartsWith(adapter + "ad_banner_show, ad_key="));
                Assert.Contains(adapter + "skin_get, " + (adapter.StartsWith("[Facebook]") ? "fb_content_id" : "skin_id") + "=Skin_Test, quantity=1)", log);
                Assert.Contains(log, l => l.StartsWith(adapter + "play_record, " + (adapter.StartsWith("[Facebook]") ? "fb_level=Normal:000000, fb_success=1" : "level_name=Normal:000000, success=1") + ", total_accel_count="));
            }
            Assert.DoesNotContain(log, l => l.StartsWith("[Tenjin] SendEvent("));
        }

        [Fact]
        public void ARunGivenUpAfterAGameOverSendsAFailedPlayRecordOnce()
        {
            var game = StartGame();
            game.Execute("tap");
            GameManager.Instance.GameOver();
            // With rewarded ads skipped, continuing gives no revive, so releasing and cancelling
            // end the run as failed. Exactly one success=0 record and no success=1 record must
            // follow.
            MaxSdkAndroid.UserSkipsRewardedAds = true;
            Play.Session.Click("ContinueButton"); // the revive ad is closed early: no revive, the skip button shows
            game.Execute("release 1");
            Play.Session.Click("CancelButton");
            game.Execute("tap");

            Assert.Single(log, l => l.StartsWith("[Firebase Analytics] LogEvent(play_record, level_name=Normal:000000, success=0,"));
            Assert.DoesNotContain(log, l => l.Contains("play_record") && l.Contains("success=1"));
        }

        [Fact]
        public void AboveLevelTenTheTitlePlaysAPromotedAppAndReportsItsImpression()
        {
            IOUtility.PlayerPrefs.SaveEncryptedInt("CurrentLevel", 11);
            // A local listener at the tracker address answers the impression request with counted.
            // The loop pumps frames until the game logs that reply, or gives up after about 500
            // rounds.
            using var tracker = new HttpListener();
            tracker.Prefixes.Add(Play.Services.TrackerAddress);
            tracker.Start();
            var impression = tracker.GetContextAsync();

            var game = StartGame();
            Simulation.Frame();
            Assert.True(impression.Wait(5000));
            using (var writer = new System.IO.StreamWriter(impression.Result.Response.OutputStream)) writer.Write("counted");
            for (var i = 0; i < 500 && !log.Contains("Received: counted"); i++) { Thread.Sleep(2); Simulation.Frame(); }

            var title = GameObject.Find("CrossPromotionTitle").GetComponent<Text>().text;
            // The app key is the title lowercased with spaces removed; for example, a title Ab Cd
            // gives abcd, the path /impression/abcd and the clip abcd_ad.
            var app = title.ToLowerInvariant().Replace(" ", "");
            Assert.Contains(title, new[] { "Boat Rush", "Sky Jump" });
            Assert.Equal("/impression/" + app, impression.Result.Request.Url.AbsolutePath);
            Assert.Contains("Received: counted", log);
            var video = GameObject.Find("CrossPromotionVideo").GetComponent<VideoPlayer>();
            Assert.Equal((app + "_ad", true), (video.clip.name, video.isPlaying));

            var group = GameObject.Find("CrossPromotion").GetComponent<CanvasGroup>();
            Assert.Equal(1f, group.alpha);
            Play.Session.Click("CrossPromotionButton");
            // A click opens the tracker's click address for the same app. The next tap fades the
            // promotion out and makes it non-interactable.
            Assert.Contains(log, l => l.StartsWith("Application.OpenURL: " + Play.Services.TrackerAddress + "click/" + app));

            game.Execute("tap");
            Assert.Equal((0f, false), (group.alpha, group.interactable));
        }

        [Fact]
        public void NotificationsAreScheduledOnSuspendAndCancelledOnResume()
        {
            var game = StartGame();
            WaitForRemoteConfig();
            game.Execute("pause");
            // Pausing schedules four notifications with these ids and cancels nothing. Resuming
            // cancels four ids with the same prefix.
            Assert.Equal(new[] { 1000000001, 1000000002, 1000000003, 1000000004 }, ScheduledNotifications().Select(n => n.Id));
            Assert.DoesNotContain(log, l => l.Contains("CancelNotification"));

            game.Execute("resume");
            Assert.Equal(4, log.Count(l => l.StartsWith("[UTNotifications] CancelNotification(100000000")));
        }

        [Fact]
        public void EachAdapterTakesTheEventsItsFiltersLetThroughWithCleanedNames()
        {
            var skinGot = DefaultEventKeys.GetSkinKey;
            var firstClear = DefaultEventKeys.FirstClearStageKey;
            var tenjin = TenjinAdapter.CreateDefault();

            // Tenjin's filters refuse the skin event but take the first clear, sending only the
            // level name. The other adapters use their own event and parameter names, and spaces
            // become underscores, so Gold Coin turns into Gold_Coin.
            Assert.False(tenjin._SendEvent(skinGot, "Truck", 1));
            Assert.True(tenjin._SendEvent(firstClear, "Normal:000003", 2));
            Assert.True(FacebookAnalyticsAdapter.CreateDefault()._SendEvent(firstClear, "Normal:000003", 2));
            Assert.True(FirebaseAnalyticsAdapter.CreateDefault()._SendEvent(DefaultEventKeys.CreateGetAnyItemEventKey("Gold Coin"), "c1", 5));
            Assert.True(UnityAnalyticsAdapter.CreateDefault()._SendEvent(skinGot, "Truck", 1));

            Assert.Equal(new[]
            {
                "[Tenjin] SendEvent(stage_first_end, Normal:000003)",
                "[Facebook] LogAppEvent(fb_mobile_level_achieved, fb_level=Normal:000003, failure_count=2)",
                "[Firebase Analytics] LogEvent(Gold_Coin_get, Gold_Coin_id=c1, quantity=5)",
                "[Unity Analytics] CustomEvent(skin_get, skin_id=Truck, quantity=1)",
            }, log.Where(l => l.StartsWith("[") && !l.StartsWith("[Tenjin] Init")));
        }

        [Fact]
        public void PromotedAppsRotateAndNeverPromoteTheRunningApp()
        {
            Simulation.LoadScene(Play.Services.Build);
            var manager = CrossPromotionAdManager.Instance;
            manager.Init();

            // Four picks alternate between two apps, A B A B, and none is the running app's
            // identifier. A fresh manager with no settings returns null.
            var ids = Enumerable.Range(0, 4).Select(_ => manager.GetNextAvailableCrossPromotionAdSetting().AppIdentifier).ToList();
            Assert.DoesNotContain(Application.identifier, ids);
            Assert.Equal(2, ids.Distinct().Count());
            Assert.Equal(ids[0], ids[2]);
            Assert.NotEqual(ids[0], ids[1]);

            var none = ScriptableObject.CreateInstance<CrossPromotionAdManager>();
            none.Init();
            Assert.Null(none.GetNextAvailableCrossPromotionAdSetting());
        }

        [Fact]
        public void RemoteNotificationsAreScheduledByDelayTimeAndRepeat()
        {
            // The third entry, with a non-clock time and no delay, is expected to schedule
            // nothing.
            FirebaseRemoteConfig.SetServerValueForTest("reengagement", "{\"notifications\":["
                + "{\"title\":\"Come back\",\"body\":\" Your car waits \",\"delay\":\"2h\"},"
                + "{\"body\":\"Drive tonight\",\"delay\":\"1d\",\"time\":\"07:30\",\"repeat\":\"1dx2\",\"badge\":3},"
                + "{\"body\":\"Never\",\"time\":\"evening\"}]}");
            try
            {
                Simulation.LoadScene(Play.Services.Build);
                Simulation.Frame();
                ReengagementNotificationManager.Instance.Init();
                WaitForRemoteConfig();
                Simulation.SetPaused(true);
            }
            finally
            {
                // The server value is cleared in finally so that later tests do not get these
                // notifications.
                FirebaseRemoteConfig.SetServerValueForTest("reengagement", "");
            }

            var scheduled = ScheduledNotifications();
            // The first entry keeps its title, has its body trimmed and has no badge, and it is
            // due two hours from now within a minute. The second has no title, so its body becomes
            // the title and the text falls back to Tap to play!. Its 1d delay at 07:30 means
            // tomorrow morning, and repeat 1dx2 adds the same time one day later as the third id.
            Assert.Equal(new[] { 1000000001, 1000000002, 1000000003 }, scheduled.Select(n => n.Id));
            Assert.Equal(("Come back", "Your car waits", -1), (scheduled[0].Title, scheduled[0].Text, scheduled[0].Badge));
            Assert.InRange(scheduled[0].At, DateTime.Now.AddHours(2).AddMinutes(-1), DateTime.Now.AddHours(2));
            var tomorrowMorning = DateTime.Now.AddDays(1).Date.AddHours(7.5);
            Assert.Equal(("Drive tonight", "Tap to play!", 3, tomorrowMorning), (scheduled[1].Title, scheduled[1].Text, scheduled[1].Badge, scheduled[1].At));
            Assert.Equal(tomorrowMorning.AddDays(1), scheduled[2].At);
        }
    }
}
