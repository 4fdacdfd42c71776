/*
 * Runs banner, interstitial and rewarded-video ads through one AdMediation object, picked at
 * runtime by platform, mediation type and build mode. Each show request first passes a chain of
 * availability, consent, purchase, condition and initialization checks. Callers run Init, then
 * InitAdMediation, which picks the mediation and subscribes to its SDK events, then InitAdUnits,
 * which loads the units and may show the default banner. Each show call stores its key and
 * callbacks in fields; the matching SDK event handler later reads them, fires them once and clears
 * them, so only the latest request of each ad kind is answered. Handlers queue their work on
 * MainThreadActionContainer, send analytics events under the stored key, and reload interstitial
 * and rewarded ads after intervalToRerequest.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Facebook.Unity.Settings;
using HyperCasual.Analytics;
using HyperCasual.Conditions;
using HyperCasual.Consent;
using HyperCasual.Store.Purchase;
using HyperCasual.User;
using Dralavel;

namespace HyperCasual.Ads
{
    /// <summary>
    /// IsInitialized, which Init reads and sets, is not declared in this class, so it comes from
    /// the base type or the interface.
    /// </summary>
    public class AdManager : SettingsObject<AdManager>, IInitializable
    {
        #region Constants
		public const string AppLovinSdkKey = "YOUR_APPLOVIN_SDK_KEY";
        #endregion



        #region Mediation

        #region Serialized
        /// <summary>
        /// Chooses which entry of the demo or release ID lists SetAdMediation matches.
        /// SetMediationType changes it, but it only affects the chosen mediation if called before
        /// InitAdMediation, because the choice is made once there.
        /// </summary>
        [SerializeField]   AdMediationType mediationType;
        #endregion
        #region Readonly
        /// <summary>
        /// Built-in ID sets used only when a debug build runs with modeInDevelopmentBuild set to
        /// Demo. Each set carries the Type and Platform values that SetAdMediation filters on.
        /// </summary>
        private readonly MopubWaterfallAdMediation DemoMopubAdIdsForAndroid = new MopubWaterfallAdMediation()
        {
            Type = AdMediationType.MopubWaterfall,
            Platform = RuntimePlatform.Android,

            // https://developers.mopub.com/publishers/apps/test-ads/android/mediated/
			BannerId         = "b195f8dd8ded45fe847ad89ed1d016da",
			InterstitialId   = "24534e1901884e398f1253216226017e",
			RewardedVideoId  = "920b6145fb1546cf8b5cf2ac34638bb7"
        };
        private readonly MopubWaterfallAdMediation DemoMopubAdIdsForIos = new MopubWaterfallAdMediation()
        {
            Type = AdMediationType.MopubWaterfall,
            Platform = RuntimePlatform.IPhonePlayer,

            // https://developers.mopub.com/publishers/apps/test-ads/ios/mediated/
			BannerId         = "0ac59b0996d947309c33f59d6676399f",
			InterstitialId   = "4f117153f5c24fa6a3a92b818a5eb630",
			RewardedVideoId  = "8f000bd5e00246de9c789eed39ff6096"
        };
        private readonly MopubWaterfallAdMediation TestMopubAdIdsForAndroid = new MopubWaterfallAdMediation()
        {
            Type = AdMediationType.MopubWaterfall,
            Platform = RuntimePlatform.Android,

            BannerId         = "YOUR_MOPUB_ANDROID_BANNER_ID",
            InterstitialId   = "YOUR_MOPUB_ANDROID_INTERSTITIAL_ID",
            RewardedVideoId  = "YOUR_MOPUB_ANDROID_REWARDED_ID"
        };
        private readonly MopubWaterfallAdMediation TestMopubAdIdsForIos = new MopubWaterfallAdMediation()
        {
            Type = AdMediationType.MopubWaterfall,
            Platform = RuntimePlatform.IPhonePlayer,

			BannerId         = "YOUR_MOPUB_IOS_BANNER_ID",
			InterstitialId   = "YOUR_MOPUB_IOS_INTERSTITIAL_ID",
			RewardedVideoId  = "YOUR_MOPUB_IOS_REWARDED_ID"
        };

        private readonly ApplovinMaxAdMediation TestMaxAdIdsForAndroid = new ApplovinMaxAdMediation()
        {
            Type = AdMediationType.ApplovinMax,
            Platform = RuntimePlatform.Android,

			BannerId         = "YOUR_MAX_ANDROID_BANNER_ID",
			InterstitialId   = "YOUR_MAX_ANDROID_INTERSTITIAL_ID",
			RewardedVideoId  = "YOUR_MAX_ANDROID_REWARDED_ID"
        };
        private readonly ApplovinMaxAdMediation TestMaxAdIdsForIos = new ApplovinMaxAdMediation()
        {
            Type = AdMediationType.ApplovinMax,
            Platform = RuntimePlatform.IPhonePlayer,

			BannerId         = "YOUR_MAX_IOS_BANNER_ID",
			InterstitialId   = "YOUR_MAX_IOS_INTERSTITIAL_ID",
			RewardedVideoId  = "YOUR_MAX_IOS_REWARDED_ID"
        };

        /// <summary>
        /// Fallback assigned when no list entry matches the running platform and mediation type, so
        /// adMediation is not null after SetAdMediation. This set is in neither list, so its own
        /// Type and Platform are never compared.
        /// </summary>
        private readonly UnexpectedAdMediaiton UnexpectedAdIds = new UnexpectedAdMediaiton()
        {
			Type = AdMediationType.ApplovinMax,
			Platform = RuntimePlatform.OSXEditor,

            BannerId         = "unexpected",
            InterstitialId   = "unexpected",
            RewardedVideoId  = "unexpected"
        };
        #endregion
        #region Field
        /// <summary>
        /// Set by InitAdMediation. InitAdUnits, HideBanner and DestroyBanner use it without a null
        /// check, so they need InitAdMediation to have run first. IsBannerShown and the Is...Loaded
        /// checks return false while it is null.
        /// </summary>
        [NonSerialized]   internal AdMediation adMediation;
        #endregion
        #region Property
		#endregion
        #region Public
        public void SetMediationType( AdMediationType type ) { mediationType = type; }
        public bool IsInitedAdMediation { get; private set; }
        #endregion
        #region Private
        private void SetAdMediation()
        {
            var platform = Application.platform;

            // Demo is the first AdMode value, so an unset modeInDevelopmentBuild means Demo. For
            // the ApplovinMax type, the demo list supplies the TestMax sets.
            if ( Debug.isDebugBuild && modeInDevelopmentBuild == AdMode.Demo )
            {
                // Example: on Android with MediationType ApplovinMax in Demo mode, the filter
                // keeps only TestMaxAdIdsForAndroid. FirstOrDefault gives null when nothing
                // matches, and the fallback below covers that case.
                adMediation = new List<AdMediation>()
                {
                    DemoMopubAdIdsForAndroid,
                    DemoMopubAdIdsForIos,

					TestMaxAdIdsForAndroid,
					TestMaxAdIdsForIos
                }
                .Where( id => id.Platform == platform && id.Type == MediationType ).FirstOrDefault();
            }
            else
            {
                // Release lists use the inspector-edited sets, whose Type and Platform come from
                // their field initializers.
                adMediation = new List<AdMediation>()
                {
                    mopubAdIdsForAndroid,
                    mopubAdIdsForIos,

                    maxAdIdsForAndroid,
                    maxAdIdsForIos
                }
                .Where( id => id.Platform == platform && id.Type == MediationType ).FirstOrDefault();
            }

            if ( adMediation == null ) adMediation = UnexpectedAdIds;
        }
        /// <summary>
        /// Subscribes every handler with +=. InitAdMediation's flag keeps this to a single run; a
        /// second subscription would fire each handler twice per event.
        /// </summary>
        private void SetSdkCallbacks()
        {
            adMediation.OnBannerLoaded += OnBannerLoaded;
            adMediation.OnBannerClicked += OnBannerClicked;
            adMediation.OnBannerFailed += OnBannerFailed;

            adMediation.OnInterstitialLoaded += OnInterstitialLoaded;
            adMediation.OnInterstitialShown += OnInterstitialShown;
            adMediation.OnInterstitialClicked += OnInterstitialClicked;
            adMediation.OnInterstitialHidden += OnInterstitialHidden;
            adMediation.OnInterstitialFalied += OnInterstitialFailed;

            adMediation.OnRewardedAdLoaded += OnRewardedAdLoaded;
            adMediation.OnRewardedAdShown += OnRewardedAdShown;
            adMediation.OnRewardedAdClicked += OnRewardedAdClicked;
            adMediation.OnRewardedAdHidden += OnRewardedAdHidden;
            adMediation.OnRewardedAdReceivedReward += OnRewardedAdReceivedReward;
            adMediation.OnRewardedAdFalied += OnRewardedAdFaild;
        }
        /// <summary>
        /// Logs only when showsDebugLog is on and the app is a debug build or runs in the editor;
        /// release players stay silent even with the flag set.
        /// </summary>
        private void ShowLog( string message )
        {
            if ( !showsDebugLog ) return;
            if ( !Debug.isDebugBuild && !Application.isEditor ) return;
            Debug.Log( message );
        }
        #endregion

        /// <summary>
        /// Plain AdMediation subclass, used only for the fallback ID set.
        /// </summary>
        private class UnexpectedAdMediaiton : AdMediation { }
        #endregion // Mediation



        #region Serialized
        /// <summary>
        /// When false, every show call fails with Error.NotAvailable and EnsureCanShowInterstitial
        /// returns it. InitAdUnits still initializes and loads units.
        /// </summary>
        [SerializeField]   bool isAvailable = true;
        /// <summary>
        /// Delay before an interstitial or rewarded ad is reloaded after it fails or is hidden;
        /// defaults to 0.1 seconds.
        /// </summary>
        [SerializeField]   UnityTimeSpan intervalToRerequest = UnityTimeSpan.CreateFromTotalSeconds( 0.1f );
        /// <summary>
        /// When true, Init installs the default interstitial show condition under
        /// DefaultInterstitialAdKey.
        /// </summary>
        [SerializeField]   bool setsDefaultConditions = true;

        [Header( "MoPub" )]
        [SerializeField]   MopubWaterfallAdMediation mopubAdIdsForAndroid = new MopubWaterfallAdMediation() { Type = AdMediationType.MopubWaterfall, Platform = RuntimePlatform.Android };
        [SerializeField]   MopubWaterfallAdMediation mopubAdIdsForIos     = new MopubWaterfallAdMediation() { Type = AdMediationType.MopubWaterfall, Platform = RuntimePlatform.IPhonePlayer };
        [Header( "Max" )]
        [SerializeField]   ApplovinMaxAdMediation maxAdIdsForAndroid = new ApplovinMaxAdMediation() { Type = AdMediationType.ApplovinMax, Platform = RuntimePlatform.Android };
        [SerializeField]   ApplovinMaxAdMediation maxAdIdsForIos     = new ApplovinMaxAdMediation() { Type = AdMediationType.ApplovinMax, Platform = RuntimePlatform.IPhonePlayer };

        [Header( "Banner" )]
        [SerializeField]   bool usesBanner = true;
        /// <summary>
        /// Read only by InitAdUnits, to show the default banner right after the units are
        /// initialized.
        /// </summary>
        [SerializeField]   bool showsBannerOnOpen = true;
        /// <summary>
        /// Default banner position. _ShowBanner overwrites it with the position of each accepted
        /// request, so later default-position calls and orientation re-shows reuse the last
        /// accepted position.
        /// </summary>
        [SerializeField]   AdPosition bannerPosition = AdPosition.BottomCenter;
        /// <summary>
        /// Product IDs checked with PurchaseManager.HasAnyOfProduct; owning any of them blocks this
        /// ad kind. The interstitial and rewarded lists also skip the initial load in InitAdUnits.
        /// </summary>
        [SerializeField]   string[] unityProductIdsForStopLoadingBanner;

        [Header( "Interstitial" )]
        [SerializeField]   bool usesInterstitial = true;
        [SerializeField]   string[] unityProductIdsForStopLoadingInterstitial;

        [Header( "Reward Based Video" )]
        [SerializeField]   bool usesRewardBasedVideo = true;
        [SerializeField]   string[] unityProductIdsForStopLoadingRewardBasedVideo;

        [Header( "AdMob" )]
        [SerializeField]   string admobAppIdForAndroid = "YOUR_ADMOB_ANDROID_APP_ID";
        [SerializeField]   string admobAppIdForIos     = "YOUR_ADMOB_IOS_APP_ID";
        #endregion
        #region Readonly
        private const string DefaultBannerAdKey = "default_banner";
        private const string DefaultInterstitialAdKey = "default_interstitial";
        private const string DefaultRewardBasedVideoAdKey = "default_reward";

        private const string DemoAdmobAppIdForAndroid = "YOUR_ADMOB_ANDROID_APP_ID";
        private const string DemoAdmobAppIdForIos     = "YOUR_ADMOB_IOS_APP_ID";
        #endregion
        #region Field
        /// <summary>
        /// One show condition per key, checked by ShouldShowAd; setting a key again replaces its
        /// condition.
        /// </summary>
        [NonSerialized]   Dictionary<string, HyperCasual.Conditions.Condition> conditionsToShow = new Dictionary<string, HyperCasual.Conditions.Condition>();

        /// <summary>
        /// Key and callbacks of the latest accepted banner request, consumed by the load and fail
        /// handlers. A new request made before the SDK answers overwrites the earlier request's
        /// callbacks.
        /// </summary>
        [NonSerialized]   string bannerKey;
        [NonSerialized]   Action onSuccessBanner;
        [NonSerialized]   Action<Error> onFailureBanner;

        [NonSerialized]   string interstitialKey;
        [NonSerialized]   Action onSuccessInterstitial;
        /// <summary>
        /// Keeps the click event to one per shown interstitial.
        /// </summary>
        [NonSerialized]   bool   isInterstitialClicked;
        /// <summary>
        /// MinValue until the first interstitial closes, so GetTimeSpanFromLastInterstitial is very
        /// large rather than zero before then.
        /// </summary>
        [NonSerialized]   DateTime datetimeOnLastInterstitial = DateTime.MinValue;
        [NonSerialized]   int totalGamesOnLastInterstitial;

        [NonSerialized]   string  rewardKey;
        [NonSerialized]   Action<AdReward> onSuccessRewardBasedVideo;
        [NonSerialized]   Action<Error> onFailureRewardBasedVideo;
        /// <summary>
        /// Holds the reward from OnRewardedAdReceivedReward until OnRewardedAdHidden decides
        /// success; cleared after a success.
        /// </summary>
        [NonSerialized]   AdReward reward;
        [NonSerialized]   bool     isRewardBasedVideoClicked;
        [NonSerialized]   DateTime datetimeOnLastRewardSuccess = DateTime.MinValue;

        [Header( "Debug" )]
        [SerializeField]   bool    showsDebugLog;
        [SerializeField]   AdMode  modeInDevelopmentBuild;
        #endregion
        #region Property
        public bool IsAvailable { get { return isAvailable; } }
        public AdMediationType MediationType { get { return mediationType; } }
        public bool UsesBanner { get { return usesBanner; } }
        public bool UsesInterstitial { get { return usesInterstitial; } }
        public bool UsesRewardBasedVideo { get { return usesRewardBasedVideo; } }
        public string AdmobAppIdForAndorid { get { return admobAppIdForAndroid; } }
        public string AdmobAppIdForIos { get { return admobAppIdForIos; } }
        public bool IsInitedAdUnits { get; private set; }
        #endregion
        #region Enum
        private enum AdMode
        {
            Demo,
            SameAsRelease
        }
        #endregion
        #region Public
        /// <summary>
        /// Reasons passed to onFailure callbacks. None is only returned by
        /// EnsureCanShowInterstitial, meaning the interstitial can be shown.
        /// </summary>
        public enum Error
        {
            None,
            NotAvailable,
            NotDecidedConsent,
            NotInternetReachable,
            NotInitedYet,
            FailedToLoad,
            NotLoadedYet,
            SkippedByUser,
            SkippedByProduct,
            SkippedByConditionToShow,
        }


        /// <summary>
        /// An empty key or a key without a condition allows the ad. Example: after Init with
        /// setsDefaultConditions, the default interstitial key defers to the factory condition,
        /// while the default banner key has none and always passes.
        /// </summary>
        public bool ShouldShowAd( string key )
        {
            if ( string.IsNullOrEmpty( key ) ) return true;
            if ( !conditionsToShow.ContainsKey( key ) ) return true;
            return conditionsToShow[key].IsSatisfied();
        }
        public void SetConditionToShow( string key, HyperCasual.Conditions.Condition condition )
        {
            SetConditionToShow( key, condition, false );
        }
        /// <summary>
        /// A null condition or empty key is ignored without error; an existing entry for the key is
        /// replaced.
        /// </summary>
        private void SetConditionToShow( string key, HyperCasual.Conditions.Condition condition, bool isInternal )
        {
            if ( condition == null ) return;
            if ( string.IsNullOrEmpty( key ) ) return;
            conditionsToShow[key] = condition;
        }

        /// <summary>
        /// Uses local DateTime.Now. Example: an interstitial closed at 12:00:00 gives 00:05:00 when
        /// called at 12:05:00.
        /// </summary>
        public TimeSpan GetTimeSpanFromLastInterstitial()
        {
            return DateTime.Now - datetimeOnLastInterstitial;
        }
        public int GetTotalGamesOnLastInterstitial()
        {
            return totalGamesOnLastInterstitial;
        }
        /// <summary>
        /// The stored time is updated only when a reward was received and a success callback was
        /// given.
        /// </summary>
        public TimeSpan GetTimeSpanFromLastRewardSuccess()
        {
            return DateTime.Now - datetimeOnLastRewardSuccess;
        }
        #endregion
        


        #region Init
        /// <summary>
        /// The IsInitialized guard makes repeated calls do nothing. It clears both init flags but
        /// leaves the SDK alone; InitAdMediation and InitAdUnits start it.
        /// </summary>
        public void Init()
        {
            if ( IsInitialized ) return;
            IsInitialized = true;
            IsInitedAdMediation = false;
            IsInitedAdUnits = false;
            
            if ( setsDefaultConditions )
            {
                SetDefaultConditions();
            }
        }
        /// <summary>
        /// Only the interstitial key gets a default condition; banner and rewarded keys stay
        /// unconditioned.
        /// </summary>
        private void SetDefaultConditions()
        {
            SetConditionToShow
            (
                DefaultInterstitialAdKey,
                DefaultConditionFactory.CreateDefaultConditionToShowInterstitalAds(),
                true
            );
        }
        #endregion




        #region AdMediation Init
        /// <summary>
        /// The flag is set before the work, so a second call returns at once. Callbacks are
        /// attached before InitSdk, so handlers are in place when the SDK starts.
        /// </summary>
        public void InitAdMediation()
        {
            if ( IsInitedAdMediation ) return;
            IsInitedAdMediation = true;
        
            SetAdMediation();
            SetSdkCallbacks();
            adMediation.InitSdk();
        }
        #endregion
        #region InitAdUnits
        /// <summary>
        /// Needs adMediation from InitAdMediation. Each enabled ad kind is initialized, and
        /// interstitial and rewarded units are also loaded unless a listed product is owned.
        /// </summary>
        public void InitAdUnits()
        {
            if ( IsInitedAdUnits ) return;
            
            // Created before any unit is loaded, because every SDK event handler below queues its
            // work on this container.
            MainThreadActionContainer.CreateInstance();
			
			if ( usesBanner ) adMediation.InitBanner();

            if ( usesInterstitial )
            {
                adMediation.InitInterstitial();
                // Loading runs when no PurchaseManager exists or the player owns none of the
                // listed products; the unit is initialized either way.
                if ( !PurchaseManager.Exists() || !PurchaseManager.Instance.HasAnyOfProduct( unityProductIdsForStopLoadingInterstitial ) )
                {
                    adMediation.LoadInterstitial();
                }
            }

            if ( usesRewardBasedVideo )
            {
                adMediation.InitRewardedAd();
                if ( !PurchaseManager.Exists() || !PurchaseManager.Instance.HasAnyOfProduct( unityProductIdsForStopLoadingRewardBasedVideo ) )
                {
                    adMediation.LoadRewardedAd();
                }
            }

            // Set before the banner step because _ShowBanner fails with NotInitedYet while this is
            // false.
            IsInitedAdUnits = true;

            // 最初の一度目のみ実行
			if ( usesBanner )
            {
				if ( showsBannerOnOpen )
                {
                    // The opening banner has null callbacks, so a failure to load it reaches no
                    // caller.
                    _ShowBanner( DefaultBannerAdKey, bannerPosition, null, null );
                }

                // The listener re-requests the default-key banner at the stored position, but only
                // while a banner is shown. It reuses whatever banner callbacks are pending, and
                // those are null once a load has been answered.
                if ( ApplicationStatusDetector.IsOrientationRotatable() )
                {
                    SingletonMonoBehaviour<ApplicationStatusDetector>.Instance.OnChangeOrientation.AddListener( _ =>
                    {
                        if ( IsBannerShown )
                        {
                            _ShowBanner( DefaultBannerAdKey, bannerPosition, onSuccessBanner, onFailureBanner );
                        }
                    });
                }
            }
        }
        #endregion



        #region Banner
        #region Property
        /// <summary>
        /// Safe to read before InitAdMediation; it gives false while adMediation is null.
        /// </summary>
        public bool IsBannerShown { get { return adMediation != null && adMediation.IsBannerShown; } }
        #endregion
        #region Show
        public void ShowBanner( Action onSuccess = null, Action<Error> onFailure = null )
        {
            _ShowBanner( DefaultBannerAdKey, bannerPosition, onSuccess, onFailure );
        }
        public void ShowBanner( AdPosition position, Action onSuccess = null, Action<Error> onFailure = null )
        {
            _ShowBanner( DefaultBannerAdKey, position, onSuccess, onFailure );
        }
        /// <summary>
        /// Checks run in order, and the first failing one reports its Error and stops:
        /// availability, consent, owned product, initialization, then the key's show condition.
        /// When consent is undecided, ConsentManager.Init also starts after the failure callback.
        /// Only a request that passes every check replaces the stored key, callbacks and
        /// bannerPosition and asks the SDK to load; the actual show happens in OnBannerLoaded.
        /// </summary>
        private void _ShowBanner( string key, AdPosition position, Action onSuccess, Action<Error> onFailure )
        {
            if ( !isAvailable || !usesBanner ) {
                if ( onFailure != null ) onFailure( Error.NotAvailable );
                return;
            }
			if ( !ConsentManager.Instance.IsDecided ) {
                if ( onFailure != null ) onFailure( Error.NotDecidedConsent );
				ConsentManager.Instance.Init();
                return;
			}
            if ( PurchaseManager.Exists() && PurchaseManager.Instance.HasAnyOfProduct( unityProductIdsForStopLoadingBanner ) ) {
                if ( onFailure != null ) onFailure( Error.SkippedByProduct );
                return;
            }
            if ( !IsInitedAdUnits ) {
                if ( onFailure != null ) onFailure( Error.NotInitedYet );
                return;
            }
            if ( !ShouldShowAd( key ) ) {
                if ( onFailure != null ) onFailure( Error.SkippedByConditionToShow );
                return;
            }

            bannerKey = key;
            onSuccessBanner = onSuccess;
            onFailureBanner = onFailure;
            bannerPosition = position;

            adMediation.LoadBanner(bannerPosition);
        }
        #endregion
        #region Hide
        /// <summary>
        /// Needs InitAdMediation to have run; the stored key and any pending callbacks are left
        /// unchanged.
        /// </summary>
        public void HideBanner()
        {
            adMediation.HideBanner();
        }
        #endregion
        #region Destory
        public void DestroyBanner()
        {
            adMediation.DestroyBanner();
        }
        #endregion
        #region Callback
        /// <summary>
        /// The banner is shown only after the SDK reports a load. The queued action then sends the
        /// show event with the key, calls the pending success callback and clears both callbacks,
        /// so each request is answered once.
        /// </summary>
        private void OnBannerLoaded( string adUnitId )
        {
            ShowLog("OnBannerLoaded: " + adUnitId);

            SingletonMonoBehaviour<MainThreadActionContainer>.Instance.AddActionOnUpdate( ()=>
            {
                adMediation.ShowBanner();
                AnalyticsManager.Instance.SendEvent<string>( DefaultEventKeys.ShowBannerKey, bannerKey );
                if ( onSuccessBanner != null )
                {
                    onSuccessBanner();
                }
                onSuccessBanner = null;
                onFailureBanner = null;
            });
        }

        /// <summary>
        /// Reports FailedToLoad to the pending request and clears both callbacks. Unlike
        /// interstitial and rewarded ads, banners get no reload scheduled.
        /// </summary>
        private void OnBannerFailed( string adUnitId, string error )
        {
            ShowLog("OnBannerFailed: " + adUnitId + " error: " + error);

            SingletonMonoBehaviour<MainThreadActionContainer>.Instance.AddActionOnUpdate( ()=>
            {
                if ( onFailureBanner != null )
                {
                    onFailureBanner( Error.FailedToLoad );
                }
                onSuccessBanner = null;
                onFailureBanner = null;
            });
        }

        /// <summary>
        /// The click event carries the key of the latest accepted banner request.
        /// </summary>
        private void OnBannerClicked(string adUnitId)
        {
            ShowLog("OnBannerClicked: " + adUnitId);

            SingletonMonoBehaviour<MainThreadActionContainer>.Instance.AddActionOnUpdate( ()=>
            {
                AnalyticsManager.Instance.SendEvent<string>( DefaultEventKeys.ClickBannerKey, bannerKey );
            });
        }
        #endregion
        #endregion
        #region Interstitial
        #region Property
        /// <summary>
        /// False while adMediation is null, so it is safe before InitAdMediation.
        /// </summary>
        public bool IsInterstitialLoaded() { return adMediation != null && adMediation.IsInterstitialLoaded; }
        #endregion
        #region Show
        public void ShowInterstitial( Action onSuccess = null, Action<Error> onFailure = null )
        {
            _ShowInterstitial( DefaultInterstitialAdKey, onSuccess, onFailure );
        }
        /// <summary>
        /// On failure, the reason goes to onFailure, and NotLoadedYet alone is also sent as an
        /// analytics event with the key. On success, the key and callback are stored for
        /// OnInterstitialHidden; a failure reported later by the SDK reaches no caller callback.
        /// </summary>
        private void _ShowInterstitial( string key, Action onSuccess, Action<Error> onFailure )
        {
            var result = EnsureCanShowInterstitial( key );
            if ( result != Error.None ) {
                if ( onFailure != null ) onFailure( result );
                if ( result == Error.NotLoadedYet ) {
                    AnalyticsManager.Instance.SendEvent<string>( DefaultEventKeys.NotLoadedInterstitialAdKey, key );
                }
                return;
            }

            interstitialKey = key;
            onSuccessInterstitial = onSuccess;
            adMediation.ShowInterstitial();
        }
        #endregion



        #region CanShow?
        public Error EnsureCanShowInterstitial() { return EnsureCanShowInterstitial( DefaultInterstitialAdKey ); }
        /// <summary>
        /// The show condition is checked before initialization, the reverse of the banner order.
        /// Example: with a unit not loaded, an offline device returns NotInternetReachable and an
        /// online one returns NotLoadedYet.
        /// </summary>
        private Error EnsureCanShowInterstitial( string key )
        {
            if ( !isAvailable || !usesInterstitial ) {
                return Error.NotAvailable;
            }
            if ( !ConsentManager.Instance.IsDecided ) {
                ConsentManager.Instance.Init();
                return Error.NotDecidedConsent;
            }
            if ( PurchaseManager.Exists() && PurchaseManager.Instance.HasAnyOfProduct( unityProductIdsForStopLoadingInterstitial ) ) {
                return Error.SkippedByProduct;
            }
            if ( !ShouldShowAd( key ) ) {
                return Error.SkippedByConditionToShow;
            }
            if ( !IsInitedAdUnits ) {
                return Error.NotInitedYet;
            }
            if ( !IsInterstitialLoaded() ) {
                if ( Application.internetReachability == NetworkReachability.NotReachable ) {
                    return Error.NotInternetReachable;
                }
                return Error.NotLoadedYet;
            }

            return Error.None;
        }
        #endregion
        #region Callback
        private void OnInterstitialLoaded(string adUnitId)
        {
            ShowLog("OnInterstitialLoaded: " + adUnitId);
        }
        /// <summary>
        /// Logs the error and schedules a reload after intervalToRerequest; each new failure
        /// schedules another reload, so a failing unit keeps retrying at that interval.
        /// </summary>
        private void OnInterstitialFailed( string adUnitId, string error )
        {
            ShowLog("OnInterstitialFailed: " + adUnitId + " error: " + error);

            SingletonMonoBehaviour<MainThreadActionContainer>.Instance.AddActionOnUpdate( ()=>
            {
                Debug.LogWarning( error );

                SingletonMonoBehaviour<ApplicationStatusDetector>.Instance.DoAfterSeconds( intervalToRerequest.ToTotalSeconds(), ()=>
                {
                    adMediation.LoadInterstitial();
                });
            });
        }

        private void OnInterstitialShown(string adUnitId)
        {
            ShowLog("OnInterstitialShown: " + adUnitId);

            // Reset directly in the SDK callback, so the next click on this interstitial sends one
            // event.
            isInterstitialClicked = false;

            SingletonMonoBehaviour<MainThreadActionContainer>.Instance.AddActionOnUpdate( ()=>
            {
                AnalyticsManager.Instance.SendEvent<string>( DefaultEventKeys.StartInterstitialAdKey, interstitialKey );
            });
        }

        private void OnInterstitialClicked(string adUnitId)
        {
            ShowLog("OnInterstitialClicked: " + adUnitId);

            SingletonMonoBehaviour<MainThreadActionContainer>.Instance.AddActionOnUpdate( ()=>
            {
                // The flag is cleared when an interstitial is shown, so at most one click event
                // is sent per interstitial.
                if ( isInterstitialClicked ) return;
                isInterstitialClicked = true;
                
                AnalyticsManager.Instance.SendEvent<string>( DefaultEventKeys.ClickInterstitialAdKey, interstitialKey );
            });
        }

        /// <summary>
        /// Records the close time and UserDataManager's total game count, read through
        /// GetTimeSpanFromLastInterstitial and GetTotalGamesOnLastInterstitial. It then fires the
        /// success callback once, clears it and schedules a reload.
        /// </summary>
        private void OnInterstitialHidden( string adUnitId )
        {
            ShowLog("OnInterstitialHidden: " + adUnitId);

            SingletonMonoBehaviour<MainThreadActionContainer>.Instance.AddActionOnUpdate( ()=>
            {
                datetimeOnLastInterstitial = DateTime.Now;
                totalGamesOnLastInterstitial = UserDataManager.Instance.GetTotalGames();

                AnalyticsManager.Instance.SendEvent<string>( DefaultEventKeys.EndInterstitialAdKey, interstitialKey );
                if ( onSuccessInterstitial != null )
                {
                    onSuccessInterstitial();
                }
                onSuccessInterstitial = null;

                SingletonMonoBehaviour<ApplicationStatusDetector>.Instance.DoAfterSeconds( intervalToRerequest.ToTotalSeconds(), ()=>
                {
                    adMediation.LoadInterstitial();
                });
            });
        }
        #endregion
        #endregion
        #region Reward Based Video
        #region Property
        /// <summary>
        /// False while adMediation is null.
        /// </summary>
        public bool IsRewardBasedVideoLoaded() { return adMediation != null && adMediation.IsRewardedAdLoaded; }
        #endregion
        #region Show
        public void ShowRewardBasedVideo( Action<AdReward> onSuccess = null, Action<Error> onFailure = null )
        {
            _ShowRewardBasedVideo( DefaultRewardBasedVideoAdKey, onSuccess, onFailure );
        }
        /// <summary>
        /// Same check order as the interstitial (condition before initialization), but with no
        /// loaded check. The show itself goes through ShowRewardVideoManage, and the key and
        /// callbacks are stored after that call for OnRewardedAdHidden to consume.
        /// </summary>
        private void _ShowRewardBasedVideo( string key, Action<AdReward> onSuccess, Action<Error> onFailure )
        {
            if ( !isAvailable || !usesRewardBasedVideo ) {
                if ( onFailure != null ) onFailure( Error.NotAvailable );
                return;
            }
            if ( !ConsentManager.Instance.IsDecided ) {
                if ( onFailure != null ) onFailure( Error.NotDecidedConsent );
                ConsentManager.Instance.Init();
                return;
            }
            if ( PurchaseManager.Exists() && PurchaseManager.Instance.HasAnyOfProduct( unityProductIdsForStopLoadingRewardBasedVideo ) ) {
                if ( onFailure != null ) onFailure( Error.SkippedByProduct );
                return;
            }
            if ( !ShouldShowAd( key ) ) {
                if ( onFailure != null ) onFailure( Error.SkippedByConditionToShow );
                return;
            }
            if ( !IsInitedAdUnits ) {
                if ( onFailure != null ) onFailure( Error.NotInitedYet );
                return;
            }
            
            Debug.Log("@@@_ShowRewardBasedVideo: ");
            ShowRewardVideoManage.Instance.ShowRewardVideo();


            rewardKey = key;
            onSuccessRewardBasedVideo = onSuccess;
            onFailureRewardBasedVideo = onFailure;
        }
        #endregion
        #region Callback
        private void OnRewardedAdLoaded(string adUnitId)
        {
            ShowLog("OnRewardedAdLoaded: " + adUnitId);
        }
        /// <summary>
        /// Logs the error and schedules a reload after intervalToRerequest; no caller callback is
        /// invoked here.
        /// </summary>
        private void OnRewardedAdFaild( string adUnitId, string error )
        {
            ShowLog("OnRewardedAdFaild: " + adUnitId + " error: " + error);

            SingletonMonoBehaviour<MainThreadActionContainer>.Instance.AddActionOnUpdate( ()=>
            {
                Debug.LogWarning( error );

                SingletonMonoBehaviour<ApplicationStatusDetector>.Instance.DoAfterSeconds( intervalToRerequest.ToTotalSeconds(), ()=>
                {
                    adMediation.LoadRewardedAd();
                });
            });
        }

        private void OnRewardedAdShown(string adUnitId)
        {
            ShowLog("OnRewardedAdShown: " + adUnitId);

            // Cleared on each show, so a click from an earlier ad does not carry over.
            isRewardBasedVideoClicked = false;
        }

        private void OnRewardedAdClicked(string adUnitId)
        {
            ShowLog("OnRewardedAdClicked: " + adUnitId);

            // Read and cleared in OnRewardedAdHidden, which sends at most one click event per
            // hidden ad.
            isRewardBasedVideoClicked = true;
        }

        private void OnRewardedAdReceivedReward(string adUnitId, AdReward reward)
        {
            // Stored without queuing, for OnRewardedAdHidden to decide success when the ad closes.
            this.reward = reward;
            ShowLog("OnRewardedAdReceivedReward: " + adUnitId + " label:" + reward.Label + " amount:" + reward.Amount);
        }

        /// <summary>
        /// The start event is sent here, at hide time. Example: with a stored reward of amount 10,
        /// success becomes true, datetimeOnLastRewardSuccess is set only if a success callback
        /// exists, the callback receives the reward, the reward is cleared and the end event
        /// carries true. With no stored reward, the failure callback gets SkippedByUser and the end
        /// event carries false. Both callbacks are then cleared and a reload is scheduled.
        /// </summary>
        public void OnRewardedAdHidden(string adUnitId)
        {
            Debug.Log("@@@OnRewardedAdHidden: " + adUnitId);

            SingletonMonoBehaviour<MainThreadActionContainer>.Instance.AddActionOnUpdate( ()=>
            {
                AnalyticsManager.Instance.SendEvent<string>( DefaultEventKeys.StartRewardAdKey, rewardKey );
                if ( isRewardBasedVideoClicked ) {
                    isRewardBasedVideoClicked = false;
                    AnalyticsManager.Instance.SendEvent<string>( DefaultEventKeys.ClickRewardAdKey, rewardKey );
                }

                bool success = false;
                if ( reward != null )
                {
                    success = true;
                    if ( onSuccessRewardBasedVideo != null )
                    {
                        datetimeOnLastRewardSuccess = DateTime.Now;
                        onSuccessRewardBasedVideo( reward );
                    }
                    reward = null;
                }
                else if ( onFailureRewardBasedVideo != null )
                {
                    onFailureRewardBasedVideo( Error.SkippedByUser );
                }
                AnalyticsManager.Instance.SendEvent<string, bool>( DefaultEventKeys.EndRewardAdKey, rewardKey, success );

                onSuccessRewardBasedVideo = null;
                onFailureRewardBasedVideo = null;

                SingletonMonoBehaviour<ApplicationStatusDetector>.Instance.DoAfterSeconds( intervalToRerequest.ToTotalSeconds(), ()=>
                {
                    adMediation.LoadRewardedAd();
                });
            });
        }
        #endregion
        #endregion // Reward Based Video


        #region Public
        /// <summary>
        /// Keyed variants let callers tie a show condition from SetConditionToShow to a request.
        /// The position overload also replaces the stored bannerPosition when the request is
        /// accepted.
        /// </summary>
        public void ShowBannerWithKey( string key, Action onSuccess, Action<Error> onFailure ) { _ShowBanner( key, bannerPosition, onSuccess, onFailure ); }
        public void ShowBannerWithKey( string key, AdPosition position, Action onSuccess, Action<Error> onFailure ) { _ShowBanner( key, position, onSuccess, onFailure ); }

        /// <summary>
        /// The key is used for the show condition, the NotLoadedYet event and the interstitial
        /// analytics events.
        /// </summary>
        public void ShowInterstitialWithKey( string key, Action onSuccess, Action<Error> onFailure ) { _ShowInterstitial( key, onSuccess, onFailure ); }

        /// <summary>
        /// The key is used for the show condition and the reward analytics events sent in
        /// OnRewardedAdHidden.
        /// </summary>
        public void ShowRewardBasedVideoWithKey( string key, Action<AdReward> onSuccess, Action<Error> onFailure ) { _ShowRewardBasedVideo( key, onSuccess, onFailure ); }
        #endregion
    }
}
