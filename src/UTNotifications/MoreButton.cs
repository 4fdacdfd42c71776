/*
 * Toggles a popup menu. The first click instantiates PopupPrefab under the parent Canvas and adds
 * one item per MenuItems entry through Popup.AddItem; the next click destroys the popup.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace UTNotifications
{
    [RequireComponent(typeof(Button))]
    public class MoreButton : MonoBehaviour
    {
        public struct PopupMenuItem
        {
            public readonly string label;
            public readonly UnityAction action;

            public PopupMenuItem(string label, UnityAction action)
            {
                this.label = label;
                this.action = action;
            }
        }

        public GameObject PopupPrefab;
        /// <summary>
        /// The struct is not marked serializable, so this array is assigned from code and must be
        /// non-null before a click opens the popup.
        /// </summary>
        public PopupMenuItem[] MenuItems;

        GameObject popup;

        /// <summary>
        /// Returns the first active MoreButton found in the loaded scenes, or null if there is
        /// none.
        /// </summary>
        public static MoreButton FindInstance()
        {
            return FindObjectOfType<MoreButton>();
        }

        void Start()
        {
            GetComponent<Button>().onClick.AddListener(OnClick);
        }

        void OnClick()
        {
            if (popup != null)
            {
                Destroy(popup);
                // Cleared at once because Destroy takes effect only at the end of the frame.
                popup = null;
                return;
            }

            popup = UnityEngine.Object.Instantiate(PopupPrefab, GetComponentInParent<Canvas>().transform, false);

            var popupComponent = popup.GetComponent<Popup>();
            foreach (var item in MenuItems)
            {
                popupComponent.AddItem(item.label, item.action);
            }
        }
    }
}
