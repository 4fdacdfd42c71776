// Stand-in for the MoPub Unity plug-in (MoPub / MoPubManager), written for this build. MoPub runs its waterfall of
// networks on its own servers; here it is a service: every call is logged with Debug.Log, and loading and showing are
// answered at once (synchronously) by raising the plug-in's own events, so the game's ad code runs on as on a device.
using System;
using UnityEngine;

public static class MoPubManager
{
    public static event Action<string> OnSdkInitializedEvent;

    public static event Action<string, float> OnAdLoadedEvent;
    /// <summary>
    /// No method here raises any of the failure events, so every request succeeds in this stub,
    /// whereas the real plug-in reports a failure when a request gets no ad.
    /// </summary>
    public static event Action<string, string> OnAdFailedEvent;

    public static event Action<string> OnInterstitialLoadedEvent;
    public static event Action<string, string> OnInterstitialFailedEvent;
    public static event Action<string> OnInterstitialShownEvent;
    public static event Action<string> OnInterstitialDismissedEvent;

    public static event Action<string> OnRewardedVideoLoadedEvent;
    public static event Action<string, string> OnRewardedVideoFailedEvent;
    public static event Action<string> OnRewardedVideoShownEvent;
    public static event Action<string, string, float> OnRewardedVideoReceivedRewardEvent;
    public static event Action<string> OnRewardedVideoClosedEvent;

    static MoPubManager()
    {
        // The native plug-in goes with the app: a new session starts with no listeners.
        Simulation.Resetting += () =>
        {
            OnSdkInitializedEvent = null;
            OnAdLoadedEvent = null;
            OnAdFailedEvent = null;
            OnInterstitialLoadedEvent = null;
            OnInterstitialFailedEvent = null;
            OnInterstitialShownEvent = null;
            OnInterstitialDismissedEvent = null;
            OnRewardedVideoLoadedEvent = null;
            OnRewardedVideoFailedEvent = null;
            OnRewardedVideoShownEvent = null;
            OnRewardedVideoReceivedRewardEvent = null;
            OnRewardedVideoClosedEvent = null;
        };
    }

    // Raised by MoPub, in the role of the native SDK's messages.
    internal static void SdkInitialized(string adUnitId) { OnSdkInitializedEvent?.Invoke(adUnitId); }
    internal static void AdLoaded(string adUnitId, float height) { OnAdLoadedEvent?.Invoke(adUnitId, height); }
    internal static void InterstitialLoaded(string adUnitId) { OnInterstitialLoadedEvent?.Invoke(adUnitId); }
    internal static void InterstitialShown(string adUnitId) { OnInterstitialShownEvent?.Invoke(adUnitId); }
    internal static void InterstitialDismissed(string adUnitId) { OnInterstitialDismissedEvent?.Invoke(adUnitId); }
    internal static void RewardedVideoLoaded(string adUnitId) { OnRewardedVideoLoadedEvent?.Invoke(adUnitId); }
    internal static void RewardedVideoShown(string adUnitId) { OnRewardedVideoShownEvent?.Invoke(adUnitId); }
    internal static void RewardedVideoReceivedReward(string adUnitId, string label, float amount) { OnRewardedVideoReceivedRewardEvent?.Invoke(adUnitId, label, amount); }
    internal static void RewardedVideoClosed(string adUnitId) { OnRewardedVideoClosedEvent?.Invoke(adUnitId); }
}

public static class MoPub
{
    public enum AdPosition
    {
        TopLeft,
        TopCenter,
        TopRight,
        Centered,
        BottomLeft,
        BottomCenter,
        BottomRight
    }

    static void Log(string message)
    {
        Debug.Log("[MoPub] " + message);
    }

    public static void InitializeSdk(string anyAdUnitId)
    {
        Log("InitializeSdk(" + anyAdUnitId + ")");
        MoPubManager.SdkInitialized(anyAdUnitId);
    }

    public static void CreateBanner(string adUnitId, AdPosition position)
    {
        Log("CreateBanner(" + adUnitId + ", " + position + ")");
        // The height is a fixed 50 here; the real plug-in reports the height of the banner it
        // actually loaded.
        MoPubManager.AdLoaded(adUnitId, 50f);
    }

    public static void ShowBanner(string adUnitId, bool shouldShow)
    {
        Log("ShowBanner(" + adUnitId + ", " + shouldShow + ")");
    }

    public static void DestroyBanner(string adUnitId)
    {
        Log("DestroyBanner(" + adUnitId + ")");
    }

    public static void RequestInterstitialAd(string adUnitId)
    {
        Log("RequestInterstitialAd(" + adUnitId + ")");
        MoPubManager.InterstitialLoaded(adUnitId);
    }

    public static void ShowInterstitialAd(string adUnitId)
    {
        Log("ShowInterstitialAd(" + adUnitId + ")");
        MoPubManager.InterstitialShown(adUnitId);
        MoPubManager.InterstitialDismissed(adUnitId);
    }

    public static void RequestRewardedVideo(string adUnitId)
    {
        Log("RequestRewardedVideo(" + adUnitId + ")");
        MoPubManager.RewardedVideoLoaded(adUnitId);
    }

    public static void ShowRewardedVideo(string adUnitId)
    {
        Log("ShowRewardedVideo(" + adUnitId + ")");
        MoPubManager.RewardedVideoShown(adUnitId);
        // The label "reward" and the amount 1 are fixed here; the real plug-in passes the reward
        // configured for the ad unit.
        MoPubManager.RewardedVideoReceivedReward(adUnitId, "reward", 1f);
        MoPubManager.RewardedVideoClosed(adUnitId);
    }
}
