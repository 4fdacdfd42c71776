/*
 * Persists a Toggle's state in PlayerPrefs under a key from SampleUtils.UniqueName. The state is
 * stored as 1 or 0, any nonzero stored value loads as on, and the current state is the default.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UTNotifications
{
    [RequireComponent(typeof(Toggle))]
    public class RememberValueToggle : MonoBehaviour
    {
        Toggle toggle;
        string uniqueName;

        void Awake()
        {
            toggle = GetComponent<Toggle>();
            uniqueName = SampleUtils.UniqueName(transform);
            toggle.isOn = PlayerPrefs.GetInt(uniqueName, toggle.isOn ? 1 : 0) != 0;
            toggle.onValueChanged.AddListener(OnValueChanged);
        }

        void OnValueChanged(bool value)
        {
            PlayerPrefs.SetInt(uniqueName, value ? 1 : 0);
        }
    }
}
