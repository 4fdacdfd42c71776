// Stand-in for Unity IAP (UnityEngine.Purchasing, codeless IAP listener), written for this build.
// Billing is a store service: this store takes no payment, so every purchase answers unpaid (PaymentDeclined) and no
// product is owned. Only a test's own call (SetOwnedForTest, internal, visible to Game.Tests) may make a product owned.
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("Game.Tests")]

namespace UnityEngine.Purchasing
{
    using System.Collections.Generic;

    public class ProductDefinition
    {
        public string id;
    }

    public class Product
    {
        public ProductDefinition definition;
        public bool hasReceipt;
        public string receipt;
    }

    public enum PurchaseFailureReason
    {
        PurchasingUnavailable,
        ExistingPurchasePending,
        ProductUnavailable,
        SignatureInvalid,
        UserCancelled,
        PaymentDeclined,
        DuplicateTransaction,
        Unknown
    }

    public class CodelessIAPStoreListener
    {
        static CodelessIAPStoreListener instance;
        public static CodelessIAPStoreListener Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new CodelessIAPStoreListener();
                }
                return instance;
            }
        }

        // The store's answers belong to one session: a new one starts with nothing owned.
        static CodelessIAPStoreListener()
        {
            Simulation.Resetting += () => instance = null;
        }

        readonly Dictionary<string, Product> products = new Dictionary<string, Product>();

        public event System.Action<Product> PurchaseSucceeded;
        public event System.Action<Product, PurchaseFailureReason> PurchaseFailed;

        public Product GetProduct(string productID)
        {
            Product product;
            if (!products.TryGetValue(productID, out product))
            {
                product = new Product { definition = new ProductDefinition { id = productID } };
                products.Add(productID, product);
            }
            return product;
        }

        public void InitiatePurchase(string productID)
        {
            var product = GetProduct(productID);
            Debug.Log("[Unity IAP] InitiatePurchase(" + productID + "): not paid, PaymentDeclined");
            if (PurchaseFailed != null)
            {
                PurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
            }
        }

        internal void SetOwnedForTest(string productID)
        {
            var product = GetProduct(productID);
            product.hasReceipt = true;
            product.receipt = "{\"Store\":\"test\",\"TransactionID\":\"test-" + productID + "\",\"Payload\":\"\"}";
            Debug.Log("[Unity IAP] test sets " + productID + " owned");
            if (PurchaseSucceeded != null)
            {
                PurchaseSucceeded(product);
            }
        }
    }
}
