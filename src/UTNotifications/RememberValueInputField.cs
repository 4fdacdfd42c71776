/*
 * Persists an InputField's text in PlayerPrefs under a key from SampleUtils.UniqueName. Awake
 * loads the text, using the field's current text as the default, and every end of edit saves it.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UTNotifications
{
    [RequireComponent(typeof(InputField))]
    public class RememberValueInputField : MonoBehaviour
    {
        InputField inputField;
        string uniqueName;

        void Awake()
        {
            inputField = GetComponent<InputField>();
            uniqueName = SampleUtils.UniqueName(transform);
            inputField.text = PlayerPrefs.GetString(uniqueName, inputField.text);
            inputField.onEndEdit.AddListener(OnEndEdit);
        }

        void OnEndEdit(string value)
        {
            PlayerPrefs.SetString(uniqueName, value);
        }
    }
}
