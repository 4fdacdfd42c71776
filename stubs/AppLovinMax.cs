// Stand-in for the AppLovin MAX Unity plug-in (legacy MaxSdkAndroid / MaxSdkCallbacks API), written for this build.
// An ad network is a service: every call is logged with Debug.Log, and loading and showing are answered at once
// (synchronously) by raising the SDK's own callbacks, so the game's ad code runs on as it would on a device.
using System;
using UnityEngine;

public abstract class MaxSdkBase
{
    public enum BannerPosition
    {
        TopLeft,
        TopCenter,
        TopRight,
        Centered,
        BottomLeft,
        BottomCenter,
        BottomRight
    }

    public enum ConsentDialogState
    {
        Unknown,
        Applies,
        DoesNotApply
    }

    public class SdkConfiguration
    {
        public ConsentDialogState ConsentDialogState;
    }

    public struct Reward
    {
        public string Label;
        public int Amount;
    }
}

public static class MaxSdkCallbacks
{
    public static event Action<MaxSdkBase.SdkConfiguration> OnSdkInitializedEvent;

    public static event Action<string> OnBannerAdLoadedEvent;
    public static event Action<string, int> OnBannerAdLoadFailedEvent;
    public static event Action<string> OnBannerAdClickedEvent;

    public static event Action<string> OnInterstitialLoadedEvent;
    public static event Action<string, int> OnInterstitialLoadFailedEvent;
    public static event Action<string> OnInterstitialDisplayedEvent;
    public static event Action<string, int> OnInterstitialAdFailedToDisplayEvent;
    public static event Action<string> OnInterstitialClickedEvent;
    public static event Action<string> OnInterstitialHiddenEvent;

    public static event Action<string> OnRewardedAdLoadedEvent;
    public static event Action<string, int> OnRewardedAdLoadFailedEvent;
    public static event Action<string> OnRewardedAdDisplayedEvent;
    public static event Action<string, int> OnRewardedAdFailedToDisplayEvent;
    public static event Action<string> OnRewardedAdClickedEvent;
    public static event Action<string> OnRewardedAdHiddenEvent;
    public static event Action<string, MaxSdkBase.Reward> OnRewardedAdReceivedRewardEvent;

    static MaxSdkCallbacks()
    {
        // The native SDK goes with the app: a new session starts with no listeners and the default user.
        Simulation.Resetting += () =>
        {
            OnSdkInitializedEvent = null;
            OnBannerAdLoadedEvent = null;
            OnBannerAdLoadFailedEvent = null;
            OnBannerAdClickedEvent = null;
            OnInterstitialLoadedEvent = null;
            OnInterstitialLoadFailedEvent = null;
            OnInterstitialDisplayedEvent = null;
            OnInterstitialAdFailedToDisplayEvent = null;
            OnInterstitialClickedEvent = null;
            OnInterstitialHiddenEvent = null;
            OnRewardedAdLoadedEvent = null;
            OnRewardedAdLoadFailedEvent = null;
            OnRewardedAdDisplayedEvent = null;
            OnRewardedAdFailedToDisplayEvent = null;
            OnRewardedAdClickedEvent = null;
            OnRewardedAdHiddenEvent = null;
            OnRewardedAdReceivedRewardEvent = null;
            MaxSdkAndroid.UserSkipsRewardedAds = false;
            MaxSdkAndroid.ConsentDialogStateOfUser = MaxSdkBase.ConsentDialogState.DoesNotApply;
        };
    }

    // Raised by MaxSdkAndroid, in the role of the native SDK's messages.
    internal static void SdkInitialized(MaxSdkBase.SdkConfiguration configuration) { OnSdkInitializedEvent?.Invoke(configuration); }
    internal static void BannerAdLoaded(string adUnitId) { OnBannerAdLoadedEvent?.Invoke(adUnitId); }
    internal static void InterstitialLoaded(string adUnitId) { OnInterstitialLoadedEvent?.Invoke(adUnitId); }
    internal static void InterstitialDisplayed(string adUnitId) { OnInterstitialDisplayedEvent?.Invoke(adUnitId); }
    internal static void InterstitialHidden(string adUnitId) { OnInterstitialHiddenEvent?.Invoke(adUnitId); }
    internal static void RewardedAdLoaded(string adUnitId) { OnRewardedAdLoadedEvent?.Invoke(adUnitId); }
    internal static void RewardedAdDisplayed(string adUnitId) { OnRewardedAdDisplayedEvent?.Invoke(adUnitId); }
    internal static void RewardedAdReceivedReward(string adUnitId, MaxSdkBase.Reward reward) { OnRewardedAdReceivedRewardEvent?.Invoke(adUnitId, reward); }
    internal static void RewardedAdHidden(string adUnitId) { OnRewardedAdHiddenEvent?.Invoke(adUnitId); }
}

public class MaxSdkAndroid : MaxSdkBase
{
    // The simulated user's choice, set by play/ and tests: when true the user closes every rewarded ad
    // before the end, so it is displayed and hidden with no reward.
    public static bool UserSkipsRewardedAds { get; set; }

    // The simulated user's region, set by tests: whether the SDK's start reports that a consent dialog applies.
    public static ConsentDialogState ConsentDialogStateOfUser { get; set; } = ConsentDialogState.DoesNotApply;

    // What the ad unit grants when a rewarded ad is watched to the end (set per unit on the network's dashboard).
    static readonly Reward rewardOfAdUnit = new Reward { Label = "reward", Amount = 1 };

    static string sdkKey;

    static void Log(string message)
    {
        Debug.Log("[AppLovin MAX] " + message);
    }

    public static void SetSdkKey(string sdkKey)
    {
        MaxSdkAndroid.sdkKey = sdkKey;
        Log("SetSdkKey(" + sdkKey + ")");
    }

    public static void InitializeSdk()
    {
        Log("InitializeSdk() with key " + sdkKey);
        MaxSdkCallbacks.SdkInitialized(new SdkConfiguration { ConsentDialogState = ConsentDialogStateOfUser });
    }

    public static void SetHasUserConsent(bool hasUserConsent)
    {
        Log("SetHasUserConsent(" + hasUserConsent + ")");
    }

    public static void ShowMediationDebugger()
    {
        Log("ShowMediationDebugger()");
    }

    public static void CreateBanner(string adUnitIdentifier, BannerPosition bannerPosition)
    {
        Log("CreateBanner(" + adUnitIdentifier + ", " + bannerPosition + ")");
        MaxSdkCallbacks.BannerAdLoaded(adUnitIdentifier);
    }

    public static void SetBannerBackgroundColor(string adUnitIdentifier, Color color)
    {
        Log("SetBannerBackgroundColor(" + adUnitIdentifier + ", " + color + ")");
    }

    public static void ShowBanner(string adUnitIdentifier)
    {
        Log("ShowBanner(" + adUnitIdentifier + ")");
    }

    public static void HideBanner(string adUnitIdentifier)
    {
        Log("HideBanner(" + adUnitIdentifier + ")");
    }

    public static void DestroyBanner(string adUnitIdentifier)
    {
        Log("DestroyBanner(" + adUnitIdentifier + ")");
    }

    public static void LoadInterstitial(string adUnitIdentifier)
    {
        Log("LoadInterstitial(" + adUnitIdentifier + ")");
        MaxSdkCallbacks.InterstitialLoaded(adUnitIdentifier);
    }

    public static void ShowInterstitial(string adUnitIdentifier)
    {
        Log("ShowInterstitial(" + adUnitIdentifier + ")");
        MaxSdkCallbacks.InterstitialDisplayed(adUnitIdentifier);
        MaxSdkCallbacks.InterstitialHidden(adUnitIdentifier);
    }

    public static void LoadRewardedAd(string adUnitIdentifier)
    {
        Log("LoadRewardedAd(" + adUnitIdentifier + ")");
        MaxSdkCallbacks.RewardedAdLoaded(adUnitIdentifier);
    }

    public static void ShowRewardedAd(string adUnitIdentifier)
    {
        Log("ShowRewardedAd(" + adUnitIdentifier + ")" + (UserSkipsRewardedAds ? ": the user skips it" : ""));
        MaxSdkCallbacks.RewardedAdDisplayed(adUnitIdentifier);
        if (!UserSkipsRewardedAds)
        {
            MaxSdkCallbacks.RewardedAdReceivedReward(adUnitIdentifier, rewardOfAdUnit);
        }
        MaxSdkCallbacks.RewardedAdHidden(adUnitIdentifier);
    }
}
