/*
 * Makes a Button interactable only while every linked ValidatedInputField matches, checking each
 * frame. If AllowWhenPushDisabled is set and neither Firebase nor Amazon push is enabled, Start
 * disables the component, so Update never runs and the button is left as it was.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UTNotifications
{
    [RequireComponent(typeof(Button))]
    public class ValidatedInputDependent : MonoBehaviour
    {
        public bool AllowWhenPushDisabled;
        public ValidatedInputField[] ValidatedInputFields;

        Button button;

        void Start()
        {
            if (AllowWhenPushDisabled && !PushNotificationsEnabled())
            {
                enabled = false;
                return;
            }
            button = GetComponent<Button>();
        }

        void Update()
        {
            // An empty ValidatedInputFields array leaves allValid true, so the button is enabled.
            bool allValid = true;
            foreach (var field in ValidatedInputFields)
            {
                if (!field.IsValid())
                {
                    allValid = false;
                    break;
                }
            }
            button.interactable = allValid;
        }

        bool PushNotificationsEnabled()
        {
            return Settings.Instance.PushNotificationsEnabledFirebase ||
                Settings.Instance.PushNotificationsEnabledAmazon;
        }
    }
}
