using System;
using UnityEngine;

namespace HyperCasual.Consent
{
    /// <summary>
    /// Tracks whether AppLovin MAX says consent applies and whether the user consented. Both are
    /// stored in PlayerPrefs as Ternary ints.
    /// </summary>
    public class ApplovinConsentChecker : ConsentChecker
    {
        private static ApplovinConsentChecker instance;
        public static ApplovinConsentChecker Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new ApplovinConsentChecker();
                }
                return instance;
            }
        }
        private ApplovinConsentChecker()
        {
        }

        // Use int instead of bool, so we can check it was checked
        const string KeyForSensitivity = "ApplovinSensitivity";
        /// <summary>
        /// A missing key reads as 0 in every check below.
        /// </summary>
        const string KeyForConsent = "ApplovinConsent";

        Action<bool> finished;

        /// <summary>
        /// Shows the consent view while the region is undetermined, or when consent applies and has
        /// not been given yet.
        /// </summary>
        public override bool ShouldShowIndicator()
        {
            var sensitivityState = (Ternary)PlayerPrefs.GetInt(KeyForSensitivity, 0);
            // Not determined yet
            if (sensitivityState == Ternary.Unset)
            {
                return true;
            }

            // If sensitivelocated and does not consent yet, show
            if(sensitivityState == Ternary.True)
            {
                // Any stored value other than 0 counts as consented.
                if (PlayerPrefs.GetInt(KeyForConsent, 0) == 0)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Subscribes to MAX SDK initialization. finished(true) means no consent step is needed
        /// now. finished(false) means the consent view still has to be shown.
        /// </summary>
        public override void Init(Action<bool> finished)
        {
            this.finished = finished;
            MaxSdkCallbacks.OnSdkInitializedEvent += delegate (MaxSdkBase.SdkConfiguration sdkConfiguration)
            {
                // AppLovin SDK is initialized, load consent information and start loading ads
                switch (sdkConfiguration.ConsentDialogState)
                {
                    case MaxSdkBase.ConsentDialogState.Applies:
                        // The user should be consented by Applovin by showing the dialog
                        // Remember we got this info, so we shouldn't show this view in future
                        PlayerPrefs.SetInt(KeyForSensitivity, (int)Ternary.True);
                        PlayerPrefs.Save();

                        // If the standard consent has already done, we can consent user as well
                        if(SettingsObject<ConsentManager>.Instance.IsConsentedToGeisha() == Ternary.True)
                        {
                            SetUserConsent();
                            finished(true);
                            break;
                        }

                        finished(false);
                        break;
                    case MaxSdkBase.ConsentDialogState.DoesNotApply:
                        // The user is not located in an area the requires consent
                        // Remember we got this info, so we shouldn't show this view in future
                        PlayerPrefs.SetInt(KeyForSensitivity, (int)Ternary.False);
                        PlayerPrefs.Save();

                        // Return the finished soon,
                        // because we won't need to check consent in other days,
                        // and we don't need those to be asynchronous in both clause
                        finished(true);
                        break;
                    // Sensitivity stays unstored, so it is checked again on the next launch.
                    case MaxSdkBase.ConsentDialogState.Unknown:
                        // Unknown consent state, maybe the SDK is not initialized?
                        // This will be checked again at the next launch, so no need to set,
                        // because we couldn't determine the sensitivity
                        finished(true);
                        break;
                }
            };
        }

        /// <summary>
        /// Should call this when user selects Ok
        /// </summary>
        public void SetUserConsent()
        {
            // Consent User in Applovin and remember it
            MaxSdkAndroid.SetHasUserConsent(true);

            // Mark it's decided and ready to show ads with the consent
            PlayerPrefs.SetInt(KeyForConsent, (int)Ternary.True);
            // Saved right away so the choice persists even if the app is killed before PlayerPrefs
            // are written.
            PlayerPrefs.Save();
        }

        /// <summary>
        /// Returns the inverse of ShouldShowIndicator under the same stored states.
        /// </summary>
        public override bool IsDecided()
        {
            var sensitivityState = (Ternary)PlayerPrefs.GetInt(KeyForSensitivity, 0);
            // Not determined yet
            if (sensitivityState == Ternary.Unset)
            {
                return false;
            }
            // If sensitivelocated and does not consent yet, it's not decided
            if(sensitivityState == Ternary.True)
            {
                if (PlayerPrefs.GetInt(KeyForConsent, 0) == 0)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Clears both keys so region and consent are determined again.
        /// </summary>
        public override void Reset()
        {
            PlayerPrefs.DeleteKey(KeyForConsent);
            PlayerPrefs.DeleteKey(KeyForSensitivity);
        }

        /// <summary>
        /// Returns the Ternary name of the stored value for display.
        /// </summary>
        public override string GetSensitivity()
        {
            return ((Ternary)PlayerPrefs.GetInt(KeyForSensitivity, 0)).ToString();
        }

        public override string GetConsent()
        {
            return ((Ternary)PlayerPrefs.GetInt(KeyForConsent, 0)).ToString();
        }
    }
}
