// Stand-in for Unity IAP (UnityEngine.Purchasing), the billing service: products are registered and a purchase
// is started, but the store always answers unpaid (OnPurchaseFailed), unless a test's own call to
// UnityPurchasing.PayNextPurchase() makes the next purchase succeed.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable, Subscription }

    public enum PurchaseProcessingResult { Complete, Pending }

    public enum PurchaseFailureReason { PurchasingUnavailable, ExistingPurchasePending, ProductUnavailable, SignatureInvalid, UserCancelled, PaymentDeclined, DuplicateTransaction, Unknown }

    public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }

    public static class AppleAppStore
    {
        public const string Name = "AppleAppStore";
    }

    public static class GooglePlay
    {
        public const string Name = "GooglePlay";
    }

    public class IDs : IEnumerable
    {
        private readonly Dictionary<string, string> ids = new Dictionary<string, string>();

        public void Add(string id, string store) { ids[store] = id; }

        public IEnumerator GetEnumerator() { return ids.GetEnumerator(); }
    }

    public class StandardPurchasingModule
    {
        public static StandardPurchasingModule Instance() { return new StandardPurchasingModule(); }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<Product> products = new List<Product>();

        public static ConfigurationBuilder Instance(StandardPurchasingModule module) { return new ConfigurationBuilder(); }

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            products.Add(new Product(new ProductDefinition(id)));
            return this;
        }

        /// <summary>
        /// This stub drops the product type and the store IDs, so storeSpecificId is always the
        /// plain id. Unity IAP keeps the type and takes the store-specific id from the IDs given.
        /// </summary>
        public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs) { return AddProduct(id, type); }
    }

    public class ProductDefinition
    {
        internal ProductDefinition(string id) { this.id = id; }

        public string id { get; }
        public string storeSpecificId { get { return id; } }
    }

    public class Product
    {
        internal Product(ProductDefinition definition) { this.definition = definition; }

        public ProductDefinition definition { get; }
        public bool availableToPurchase { get { return true; } }
    }

    public class ProductCollection
    {
        internal readonly List<Product> all;

        internal ProductCollection(List<Product> all) { this.all = all; }

        public Product WithID(string id) { return all.FirstOrDefault(p => p.definition.id == id); }
    }

    public class PurchaseEventArgs
    {
        internal PurchaseEventArgs(Product product) { purchasedProduct = product; }

        public Product purchasedProduct { get; }
    }

    public interface IExtensionProvider
    {
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
    }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason);
    }

    public static class UnityPurchasing
    {
        private static bool payNext;

        /// <summary> For tests only: the next purchase is answered paid. </summary>
        public static void PayNextPurchase() { payNext = true; }

        internal static void Reset() { payNext = false; }

        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            // This stub calls OnInitialized at once, inside Initialize, whereas Unity IAP reports
            // initialization later, asynchronously.
            listener.OnInitialized(new Store(listener, builder.products), new Extensions());
        }

        private class Extensions : IExtensionProvider
        {
        }

        private class Store : IStoreController
        {
            private readonly IStoreListener listener;

            public Store(IStoreListener listener, List<Product> products)
            {
                this.listener = listener;
                this.products = new ProductCollection(products);
            }

            public ProductCollection products { get; }

            public void InitiatePurchase(Product product)
            {
                bool paid = payNext;
                payNext = false;
                Engine.Write("[billing] purchase " + product.definition.id + ": " + (paid ? "paid" : "not paid"));
                // The listener is answered inside InitiatePurchase itself, unlike Unity IAP, where
                // the result arrives later.
                if (paid) listener.ProcessPurchase(new PurchaseEventArgs(product));
                else listener.OnPurchaseFailed(product, PurchaseFailureReason.UserCancelled);
            }
        }
    }
}
