// Stand-in for Unity IAP (UnityEngine.Purchasing): a store that answers every purchase unpaid
// (failed). Only a test's own call to StoreStandIn.AnswerPaid makes it answer paid.
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public enum ProductType
    {
        Consumable,
    }

    public enum PurchaseProcessingResult
    {
        Complete,
        Pending,
    }

    public enum PurchaseFailureReason
    {
        PaymentDeclined,
        ProductUnavailable,
    }

    public enum InitializationFailureReason
    {
        PurchasingUnavailable,
    }

    public class Product
    {
        public Product(string id)
        {
            this.id = id;
            transactionID = System.Guid.NewGuid().ToString("N");
        }

        public string id { get; private set; }
        public string transactionID { get; private set; }
    }

    public class PurchaseEventArgs
    {
        public PurchaseEventArgs(Product product)
        {
            purchasedProduct = product;
        }

        public Product purchasedProduct { get; private set; }
    }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product product, PurchaseFailureReason reason);
    }

    public interface IStoreController
    {
        void InitiatePurchase(string productId);
    }

    public class ConfigurationBuilder
    {
        internal readonly List<string> products = new List<string>();

        public static ConfigurationBuilder Instance()
        {
            return new ConfigurationBuilder();
        }

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            products.Add(id);
            return this;
        }
    }

    public static class UnityPurchasing
    {
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            // OnInitialized is called at once, inside Initialize, and no store is contacted; Unity
            // IAP answers later, once the store replies.
            listener.OnInitialized(new StoreStandIn(listener, builder.products));
        }
    }

    /// <summary>
    /// The store: unpaid unless a test has called AnswerPaid(true).
    /// </summary>
    public class StoreStandIn : IStoreController
    {
        static bool paid;
        readonly IStoreListener listener;
        readonly List<string> products;

        internal StoreStandIn(IStoreListener listener, List<string> products)
        {
            this.listener = listener;
            this.products = products;
        }

        /// <summary>
        /// For tests only: makes the store answer paid.
        /// </summary>
        public static void AnswerPaid(bool value)
        {
            paid = value;
        }

        public void InitiatePurchase(string productId)
        {
            var product = new Product(productId);
            if (!products.Contains(productId))
            {
                listener.OnPurchaseFailed(product, PurchaseFailureReason.ProductUnavailable);
            }
            else if (paid)
            {
                // The returned result is dropped, so a Pending answer leaves nothing waiting;
                // Unity IAP holds a pending purchase until it is confirmed.
                listener.ProcessPurchase(new PurchaseEventArgs(product));
            }
            else
            {
                Debug.Log("[Store] purchase of " + productId + " not paid");
                listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
            }
        }
    }
}
