/*
 * Wires a Button to a purchase through CodelessIAPStoreListener and passes back only the results
 * for its own product. Awake starts the purchase on click, and OnEnable and OnDisable add and
 * remove the result handlers as a pair, so a disabled button raises no events.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Purchasing;
using UnityEngine.UI;

namespace HyperCasual.Store.Purchase
{
    /// <summary>
    /// Buys productId when its Button is clicked and reports the result of that product's
    /// purchase through the events.
    /// </summary>
    [RequireComponent(typeof(Button))]
    public class PurchaseButton : MonoBehaviour
    {
        [Serializable]
        public class ProductEvent : UnityEvent<Product> { }

        [SerializeField]
        private string productId;

        public ProductEvent onPurchaseComplete = new ProductEvent();
        public ProductEvent onPurchaseFailed = new ProductEvent();

        private void Awake()
        {
            // Added once in Awake rather than in OnEnable, so disabling and enabling the object
            // again does not stack click listeners.
            GetComponent<Button>().onClick.AddListener(() => CodelessIAPStoreListener.Instance.InitiatePurchase(productId));
        }

        private void OnEnable()
        {
            // The listener raises these for every product, so each enabled button hears every
            // purchase result.
            CodelessIAPStoreListener.Instance.PurchaseSucceeded += OnPurchaseSucceeded;
            CodelessIAPStoreListener.Instance.PurchaseFailed += OnPurchaseFailed;
        }

        private void OnDisable()
        {
            CodelessIAPStoreListener.Instance.PurchaseSucceeded -= OnPurchaseSucceeded;
            CodelessIAPStoreListener.Instance.PurchaseFailed -= OnPurchaseFailed;
        }

        private void OnPurchaseSucceeded(Product product)
        {
            // Results for other buttons' products are dropped here, so only a matching id reaches
            // onPurchaseComplete.
            if (product.definition.id == productId) onPurchaseComplete.Invoke(product);
        }

        private void OnPurchaseFailed(Product product, PurchaseFailureReason reason)
        {
            if (product.definition.id != productId) return;
            Debug.Log("Purchase of " + productId + " failed: " + reason);
            onPurchaseFailed.Invoke(product);
        }
    }
}
