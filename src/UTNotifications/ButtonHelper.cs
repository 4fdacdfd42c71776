/*
 * Greys out the first child Text of a Button whenever the button is not interactable. The color
 * captured in Start is restored when the button becomes interactable again.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UTNotifications
{
    [RequireComponent(typeof(Button))]
    public class ButtonHelper : MonoBehaviour
    {
        Button button;
        Text text;
        Color initialColor;

        public Color DisabledColor = new Color(0.462f, 0.482f, 0.494f);

        /// <summary>
        /// Starts true, so a button that begins non-interactable is recolored on the first Update.
        /// </summary>
        bool lastInteractable = true;

        // Use this for initialization
        void Start()
        {
            button = GetComponent<Button>();
            text = transform.GetComponentInChildren<Text>();
            initialColor = text.color;
        }

        // Update is called once per frame
        void Update()
        {
            if (lastInteractable != button.interactable)
            {
                lastInteractable = button.interactable;
                text.color = lastInteractable ? initialColor : DisabledColor;
            }
        }
    }
}
