using UnityEngine;
using HyperCasual.Ads;
using HyperCasual.Calculator;
using HyperCasual.User;

namespace HyperCasual.Conditions
{
    /// <summary>
    /// Conditions on time and play counts. Intervals are in seconds.
    /// </summary>
    public static class ConditionFactory
    {
        /// <summary>
        /// Time since the app was first launched.
        /// </summary>
        public static Condition IntervalFromInstall(float seconds, CompareOperation operation)
        {
            var user = UserDataManager.Instance;
            return new CompareCondition(() => user.GetTimeSpanFromInstall().TotalSeconds, seconds, operation);
        }

        /// <summary>
        /// Time since this launch of the app.
        /// </summary>
        public static Condition IntervalFromOpen(float seconds, CompareOperation operation)
        {
            return new CompareCondition(() => Time.realtimeSinceStartup, seconds, operation);
        }

        /// <summary>
        /// Time since the last interstitial closed; very large before the first one.
        /// </summary>
        public static Condition IntervalFromLastInterstitialAd(float seconds, CompareOperation operation)
        {
            return new CompareCondition(() => AdManager.Instance.GetTimeSpanFromLastInterstitial().TotalSeconds, seconds, operation);
        }

        /// <summary>
        /// Plays counted since the last interstitial closed.
        /// </summary>
        public static Condition PlayCountFromLastInterstitialAd(int count, CompareOperation operation)
        {
            return new CompareCondition(() => UserDataManager.Instance.GetTotalGames() - AdManager.Instance.GetTotalGamesOnLastInterstitial(), count, operation);
        }
    }

    public static class DefaultConditionFactory
    {
        const float DefaultInterval = 30f;

        /// <summary>
        /// The default interstitial waits 30 seconds after launch and 30 seconds after the last
        /// interstitial.
        /// </summary>
        public static Condition CreateDefaultConditionToShowInterstitalAds()
        {
            return new AllCondition(
                ConditionFactory.IntervalFromOpen(DefaultInterval, CompareOperation.GreaterThanOrEqualTo),
                ConditionFactory.IntervalFromLastInterstitialAd(DefaultInterval, CompareOperation.GreaterThanOrEqualTo));
        }
    }
}
