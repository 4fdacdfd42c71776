/*
 * Forwards the player's ad personalization choice to AdMob by calling a static method of an
 * Android Java class with the current Unity activity and the publisher identifier. SetAdConsent
 * picks which Java method runs from its flag. The Java class handles are static, so they are
 * created once for the type and shared by every instance of the component.
 */
using UnityEngine;

namespace HyperCasual.Consent
{
    public class AdMobConsent : MonoBehaviour
    {
        // From : https://apps.admob.com/v2/publisher-settings/account-info
        private const string PublisherIdentifier = "pub-XXXXXXXXXXXXXXXX";

        static AndroidJavaClass consent = new AndroidJavaClass("com.torravan.admobconsent.AdMobConsent");
        static AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        /// <summary>
        /// Read from UnityPlayer.currentActivity on every access rather than cached, so each call
        /// passes the activity current at that moment.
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
