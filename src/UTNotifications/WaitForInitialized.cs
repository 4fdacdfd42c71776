/*
 * Hides its GameObject until the notifications Manager is initialized. If the Manager is not ready
 * at Start, the component subscribes and deactivates its object; the event reactivates the object
 * and unsubscribes. OnDestroy also unsubscribes.
 */
using UnityEngine;

namespace UTNotifications
{
    public class WaitForInitialized : MonoBehaviour
    {
        void Start()
        {
            if (!Manager.Instance.Initialized)
            {
                Manager.Instance.OnInitialized += OnInitialized;
                gameObject.SetActive(false);
            }
        }

        void OnDestroy()
        {
            if (Manager.Instance != null)
            {
                Manager.Instance.OnInitialized -= OnInitialized;
            }
        }

        void OnInitialized()
        {
            gameObject.SetActive(true);
            Manager.Instance.OnInitialized -= OnInitialized;
        }
    }
}
