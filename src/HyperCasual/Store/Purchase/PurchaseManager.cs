using System.Linq;
using UnityEngine.Purchasing;

namespace HyperCasual.Store.Purchase
{
    /// <summary>
    /// Answers which products the player owns, from the receipts Unity IAP holds.
    /// </summary>
    public class PurchaseManager : SettingsObject<PurchaseManager>
    {
        public bool HasProduct(string productId)
        {
            var product = CodelessIAPStoreListener.Instance.GetProduct(productId);
            return product != null && product.hasReceipt;
        }

        /// <summary>
        /// False for a null or empty list.
        /// </summary>
        public bool HasAnyOfProduct(string[] productIds)
        {
            return productIds != null && productIds.Any(HasProduct);
        }
    }
}
