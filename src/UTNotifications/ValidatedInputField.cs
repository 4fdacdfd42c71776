/*
 * Checks an InputField against RequiredPattern, compiled in Awake, and shows the child named
 * Incorrect whenever the text does not match. Awake must run before IsValid. Start checks the
 * initial text because the listener reacts only to later changes.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Text.RegularExpressions;

namespace UTNotifications
{
    [RequireComponent(typeof(InputField))]
    public class ValidatedInputField : MonoBehaviour
    {

        public bool IsValid()
        {
            // IsMatch succeeds on a match anywhere in the text unless the pattern is anchored with
            // ^ and $.
            return regex.IsMatch(inputField.text);
        }

        public string text
        {
            get
            {
                return inputField.text;
            }
            set
            {
                inputField.text = value;
            }
        }

        void Awake()
        {
            regex = new Regex(RequiredPattern);
            inputField = GetComponent<InputField>();
            incorrect = transform.Find("Incorrect").gameObject;
            inputField.onValueChanged.AddListener(OnValueChanged);
        }

        void Start()
        {
            OnValueChanged(inputField.text);
        }

        void OnValueChanged(string value)
        {
            incorrect.SetActive(!IsValid());
        }

        public string RequiredPattern;
        Regex regex;
        InputField inputField;
        GameObject incorrect;
    }
}
