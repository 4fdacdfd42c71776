/*
 * Sends the AdMob personalization choice from a plain class reached through a lazily created
 * singleton, so it can be called without a scene object. The bool given to SetAdConsent selects
 * which static method of the Android consent class runs. That method receives the current activity
 * and the publisher identifier. The Java class handles are static fields, created once for the
 * type.
 */
using UnityEngine;

namespace HyperCasual.Consent
{
    public class AdmobConsentChecker
    {
        private static AdmobConsentChecker instance;
        /// <summary>
        /// Creates the single instance on first access; the private constructor keeps other code
        /// from making more.
        /// </summary>
        public static AdmobConsentChecker Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new AdmobConsentChecker();
                }
                return instance;
            }
        }
        private AdmobConsentChecker()
        {
        }
        // From : https://apps.admob.com/v2/publisher-settings/account-info
        private const string PublisherIdentifier = "pub-XXXXXXXXXXXXXXXX";

        static AndroidJavaClass consent = new AndroidJavaClass("com.torravan.admobconsent.AdMobConsent");
        static AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        /// <summary>
        /// Fetched anew on each use, so calls made after an activity change pass the new activity.
        /// </summary>
        static AndroidJavaObject context => unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");

        /// <summary>
        /// nonpersonalizedAdsをONにし、user_consentをする
        /// </summary>
        public void SetAdConsent(bool personalized)
        {
            if (personalized)
            {
                _setAdMobPersonalized(PublisherIdentifier);
            }
            else
            {
                _setAdMobNonPersonalized(PublisherIdentifier);
            }
        }
        private static void _setAdMobPersonalized(string publisherIdentifier)
        {
            consent.CallStatic("setAdMobPersonalized", context, PublisherIdentifier);
        }

        private static void _setAdMobNonPersonalized(string publisherIdentifier)
        {
            consent.CallStatic("setAdMobNonPersonalized", context, PublisherIdentifier);
        }
    }
}
