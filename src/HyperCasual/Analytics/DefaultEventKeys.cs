/*
 * Holds the shared catalog of event keys the game sends, along with the event and parameter name
 * strings they are built from. Most keys are static readonly fields, built during type
 * initialization before any of them is read. Others are created on the first read of their
 * property and then reused, and factory methods build a fresh key from caller-supplied names.
 * Every key passes its names through EventKeyValidator in the EventKey constructors, so the stored
 * names can differ from the strings given here.
 */
using UnityEngine;
using Firebase.Analytics;

namespace HyperCasual.Analytics
{
    public static class DefaultEventKeys
    {
        /// <summary>
        /// Zero-parameter key, built along with the other static readonly fields when the class is
        /// initialized.
        /// </summary>
        public static readonly EventKey BeginTutorialKey = new EventKey(EventName.BeginTutorial);
        public static readonly EventKey<bool> CompleteTutorialKey = new EventKey<bool>(EventName.CompleteTutorial, ParameterName.Success);
        public static readonly EventKey<int, string, int> PostScoreKey = new EventKey<int, string, int>(EventName.PostScore, ParameterName.Score, ParameterName.ScoreGroup, ParameterName.ContinueCount);
        public static readonly EventKey<int> PostBestScoreKey = new EventKey<int>(EventName.PostBestScore, ParameterName.Score);
        public static readonly EventKey<string> UnlockAchievementKey = new EventKey<string>(EventName.UnlockAchievement, ParameterName.AchievementId);
        /// <summary>
        /// Backing field for the key below; null until the first get.
        /// </summary>
        static EventKey<string, string> unlockGroupAchievementKey;
        /// <summary>
        /// Shares the unlock-achievement event name with UnlockAchievementKey but puts the group in
        /// front as the first parameter.
        /// </summary>
        public static EventKey<string, string> UnlockGroupAchievementKey
        {
            get
            {
                if (unlockGroupAchievementKey == null)
                {
                    unlockGroupAchievementKey = new EventKey<string, string>(EventName.UnlockAchievement, ParameterName.AchievementGroup, ParameterName.AchievementId);
                    // Marks the second parameter, the achievement id, as the main one instead of
                    // the default index 0, which here is the group.
                    unlockGroupAchievementKey.MainParamIndex = 1;
                }
                return unlockGroupAchievementKey;
            }
        }
        /// <summary>
        /// Builds a new key on every call, so two calls with the same name give distinct instances.
        /// The name is lower-cased and formatted, e.g. "Combo" gives "post_ext_combo". Validation
        /// then turns spaces or dots into underscores and cuts the event name at 40 characters,
        /// which happens once the key is longer than 31 characters. A null key throws on ToLower.
        /// </summary>
        public static EventKey<int> CreateExtKey(string key) { return new EventKey<int>(string.Format("post_ext_{0}", key.ToLower()), ParameterName.Value); }
        /// <summary>
        /// Same as CreateExtKey with a "_best" suffix, e.g. "Combo" gives "post_ext_combo_best".
        /// The name has 14 fixed characters, so any key longer than 26 characters loses the end of
        /// the suffix to the 40-character cut.
        /// </summary>
        public static EventKey<int> CreateExtBestKey(string key) { return new EventKey<int>(string.Format("post_ext_{0}_best", key.ToLower()), ParameterName.Value); }
        public static readonly EventKey<int> PostRateScoreKey = new EventKey<int>(EventName.PostRateScore, ParameterName.Score);

        /// <summary>
        /// Backing fields for the stage keys below. Each stays null until its property is first
        /// read; after that, the same instance is returned every time.
        /// </summary>
        static EventKey<string> startStageKey;
        static EventKey<string, bool> endStageKey;
        static EventKey<string> firstStartStageKey;
        static EventKey<string, int> firstClearStageKey;
        public static EventKey<string> StartStageKey
        {
            get
            {
                if (startStageKey == null)
                {
                    startStageKey = new EventKey<string>(EventName.StartStage, ParameterName.StageName);
                }
                return startStageKey;
            }
        }

        public static EventKey<string, bool> EndStageKey
        {
            get
            {
                if (endStageKey == null)
                {
                    endStageKey = new EventKey<string, bool>(EventName.EndStage, ParameterName.StageName, ParameterName.Success);
                }
                return endStageKey;
            }
        }

        public static EventKey<string> FirstStartStageKey
        {
            get
            {
                if (firstStartStageKey == null)
                {
                    firstStartStageKey = new EventKey<string>(EventName.StartStageFirst, ParameterName.StageName);
                }
                return firstStartStageKey;
            }
        }

        public static EventKey<string, int> FirstClearStageKey
        {
            get
            {
                if (firstClearStageKey == null)
                {
                    firstClearStageKey = new EventKey<string, int>(EventName.ClearStageFirst, ParameterName.StageName, ParameterName.FailureCountBeforeClear);
                }
                return firstClearStageKey;
            }
        }

        static EventKey<string, long, int> postStageScoreKey;
        public static EventKey<string, long, int> PostStageScoreKey
        {
            get
            {
                if (postStageScoreKey == null)
                {
                    // Uses the same post-score event name as PostScoreKey with a different
                    // parameter list: stage name, a long score and a continue count. Two keys with
                    // one event name but different shapes therefore exist.
                    postStageScoreKey = new EventKey<string, long, int>(EventName.PostScore, ParameterName.StageName, ParameterName.Score, ParameterName.ContinueCount);
                }
                return postStageScoreKey;
            }
        }

        static EventKey play10TimesKey;
        public static EventKey Play10TimesKey
        {
            get
            {
                if (play10TimesKey == null)
                {
                    play10TimesKey = new EventKey(EventName.Play10Times);
                }
                return play10TimesKey;
            }
        }

        public static readonly EventKey<string> StartInterstitialAdKey = new EventKey<string>(EventName.StartInterstitialAd, ParameterName.AdKey);
        public static readonly EventKey<string> ClickInterstitialAdKey = new EventKey<string>(EventName.ClickInterstitialAd, ParameterName.AdKey);
        /// <summary>
        /// The two cross-promotion keys carry an app identifier and an ad file name instead of the
        /// ad_key parameter the other ad keys use.
        /// </summary>
        public static readonly EventKey<string, string> StartCrossPromotionAdKey = new EventKey<string, string>(EventName.StartCrossPromotionAd, ParameterName.AppIdentifierKey, ParameterName.AdFileNameKey);
        public static readonly EventKey<string, string> ClickCrossPromotionAdKey = new EventKey<string, string>(EventName.ClickCrossPromotionAd, ParameterName.AppIdentifierKey, ParameterName.AdFileNameKey);
        public static readonly EventKey<string> EndInterstitialAdKey = new EventKey<string>(EventName.EndInterstitialAd, ParameterName.AdKey);
        public static readonly EventKey<string> NotLoadedInterstitialAdKey = new EventKey<string>(EventName.NotLoadedInterstitialAd, ParameterName.AdKey);
        public static readonly EventKey<string> StartRewardAdKey = new EventKey<string>(EventName.StartRewardAd, ParameterName.AdKey);
        public static readonly EventKey<string> ClickRewardAdKey = new EventKey<string>(EventName.ClickRewardAd, ParameterName.AdKey);
        /// <summary>
        /// The only ad key with a second parameter: a bool sent as ad_watch_all.
        /// </summary>
        public static readonly EventKey<string, bool> EndRewardAdKey = new EventKey<string, bool>(EventName.EndRewardAd, ParameterName.AdKey, ParameterName.AdWatchAll);
        public static readonly EventKey<string> NotLoadedRewardAdKey = new EventKey<string>(EventName.NotLoadedRewardAd, ParameterName.AdKey);
        public static readonly EventKey<string> ShowBannerKey = new EventKey<string>(EventName.ShowBanner, ParameterName.AdKey);
        public static readonly EventKey<string> ClickBannerKey = new EventKey<string>(EventName.ClickBanner, ParameterName.AdKey);

        public static readonly EventKey<string, int> GetSkinKey = new EventKey<string, int>(EventName.GetSkin, ParameterName.SkinId, ParameterName.Quantity);
        public static readonly EventKey<string> ChangeSkinKey = new EventKey<string>(EventName.ChangeSkin, ParameterName.SkinId);

        /// <summary>
        /// The item type is inserted as given, not lower-cased. "coin" gives the event "coin_get"
        /// with the parameters "coin_id" and quantity, while "Gem Pack" becomes "Gem_Pack_get"
        /// after validation. A new key is built on every call.
        /// </summary>
        public static EventKey<string, int> CreateGetAnyItemEventKey(string inGameItemType)
        {
            return new EventKey<string, int>(string.Format(EventName.GetAnyItem, inGameItemType), string.Format(ParameterName.AnyItemId, inGameItemType), ParameterName.Quantity);
        }

        /// <summary>
        /// Same scheme with the "_consume" suffix, e.g. "coin" gives the event "coin_consume" and
        /// the parameter "coin_id".
        /// </summary>
        public static EventKey<string, int> CreateConsumeAnyItemEventKey(string inGameItemType)
        {
            return new EventKey<string, int>(string.Format(EventName.ConsumeAnyItem, inGameItemType), string.Format(ParameterName.AnyItemId, inGameItemType), ParameterName.Quantity);
        }

        /// <summary>
        /// Event name strings. The literal ones are constants; the four at the end are properties
        /// that read Firebase Analytics' predefined event names.
        /// </summary>
        public static class EventName
        {
            public const string PostBestScore = "post_best_score";
            public const string PostRateScore = "post_rate_score";

            public const string StartStage = "stage_start";
            public const string EndStage = "stage_end";
            public const string StartStageFirst = "stage_first_start";
            public const string ClearStageFirst = "stage_first_end";

            public const string Play10Times = "play_10_times";

            public const string StartInterstitialAd = "ad_interstitial_start";
            public const string NotLoadedInterstitialAd = "ad_interstitial_notloaded";
            public const string ClickInterstitialAd = "ad_interstitial_click";
            public const string EndInterstitialAd = "ad_interstitial_end";

            public const string StartRewardAd = "ad_reward_start";
            public const string NotLoadedRewardAd = "ad_reward_notloaded";
            public const string ClickRewardAd = "ad_reward_click";
            public const string EndRewardAd = "ad_reward_end";

            public const string ShowBanner = "ad_banner_show";
            public const string ClickBanner = "ad_banner_click";

            public const string StartCrossPromotionAd = "ad_crosspromotion_start";
            public const string ClickCrossPromotionAd = "ad_crosspromotion_click";

            public const string GetSkin = "skin_get";
            public const string ChangeSkin = "skin_change";

            /// <summary>
            /// Format patterns, not final names: the factory methods above replace {0} with the
            /// item type.
            /// </summary>
            public const string GetAnyItem = "{0}_get";
            public const string ConsumeAnyItem = "{0}_consume";
            public static string BeginTutorial { get { return FirebaseAnalytics.EventTutorialBegin; } }
            public static string CompleteTutorial { get { return FirebaseAnalytics.EventTutorialComplete; } }
            public static string PostScore { get { return FirebaseAnalytics.EventPostScore; } }
            public static string UnlockAchievement { get { return FirebaseAnalytics.EventUnlockAchievement; } }
        }

        /// <summary>
        /// Parameter name strings; as in EventName, the Firebase-backed ones are properties rather
        /// than constants.
        /// </summary>
        public static class ParameterName
        {
            public const string ScoreGroup = "score_group";
            public const string ContinueCount = "continue_count";
            public const string SuperplayCount = "superplay_count";
            public const string Value = "value";

            public const string AdKey = "ad_key";
            public const string AdWatchAll = "ad_watch_all";
            public const string AppIdentifierKey = "app_identifier";
            public const string AdFileNameKey = "ad_file_name";

            public const string SkinId = "skin_id";

            /// <summary>
            /// Format pattern whose {0} receives the item type, e.g. "coin" gives "coin_id".
            /// </summary>
            public const string AnyItemId = "{0}_id";
            public const string AchievementGroup = "achievement_group";
            public static string Success { get { return FirebaseAnalytics.ParameterSuccess; } }
            public static string Score { get { return FirebaseAnalytics.ParameterScore; } }
            public static string AchievementId { get { return FirebaseAnalytics.ParameterAchievementId; } }
            public static string StageName { get { return FirebaseAnalytics.ParameterLevelName; } }
            /// <summary>
            /// Returns the literal "failure_count" rather than a Firebase constant.
            /// </summary>
            public static string FailureCountBeforeClear { get { return "failure_count"; } }
            public static string Quantity { get { return FirebaseAnalytics.ParameterQuantity; } }
        }
    }
}
