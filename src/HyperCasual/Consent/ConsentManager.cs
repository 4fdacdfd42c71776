using UnityEngine;
using HyperCasual.Ads;

namespace HyperCasual.Consent
{
    /// <summary>
    /// Gate for ads: they run once the consent checker of the chosen mediation is decided. The
    /// AppLovin checker learns the region when MAX initializes, so Init subscribes the checker and
    /// then initializes the mediation.
    /// </summary>
    public class ConsentManager : SettingsObject<ConsentManager>
    {
        /// <summary>
        /// The player's answer to the publisher's own consent request, stored as a Ternary int.
        /// </summary>
        const string KeyForConsentToGeisha = "GeishaConsent";

        ConsentChecker Checker
        {
            get
            {
                if (AdManager.Instance.MediationType == AdMediationType.ApplovinMax) return ApplovinConsentChecker.Instance;
                return defaultChecker;
            }
        }
        readonly ConsentChecker defaultChecker = new ConsentChecker();

        public bool IsDecided { get { return Checker.IsDecided(); } }

        /// <summary>
        /// Runs once, however often blocked ad requests call it.
        /// </summary>
        public void Init()
        {
            if (IsInitialized) return;
            IsInitialized = true;

            // The checker must listen before the SDK initializes, or it misses the consent state.
            Checker.Init(decided =>
            {
                if (!decided) Debug.LogWarning("Consent is required before ads can be shown.");
                // AdMob, a network under the mediation, serves personalised ads only with consent.
                AdmobConsentChecker.Instance.SetAdConsent(decided);
            });
            AdManager.Instance.InitAdMediation();
        }

        public Ternary IsConsentedToGeisha()
        {
            return (Ternary)PlayerPrefs.GetInt(KeyForConsentToGeisha, (int)Ternary.Unset);
        }
    }
}
