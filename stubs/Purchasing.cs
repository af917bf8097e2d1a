// Stands in for Unity IAP (UnityEngine.Purchasing): a billing service that answers every purchase unpaid.
using System;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable, Subscription }
    public enum PurchaseProcessingResult { Complete, Pending }
    public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }
    public enum PurchaseFailureReason { PurchasingUnavailable, ExistingPurchasePending, ProductUnavailable, SignatureInvalid, UserCancelled, PaymentDeclined, DuplicateTransaction, Unknown }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason);
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
    }

    public interface IStoreExtension { }

    public interface IAppleExtensions : IStoreExtension
    {
        void RestoreTransactions(Action<bool> callback);
    }

    public interface IExtensionProvider
    {
        T GetExtension<T>() where T : IStoreExtension;
    }

    public interface IPurchasingModule { }

    public class StandardPurchasingModule : IPurchasingModule
    {
        public static StandardPurchasingModule Instance() => new StandardPurchasingModule();
    }

    public class ProductDefinition
    {
        public string id, storeSpecificId;
        public ProductType type;
    }

    public class ProductMetadata
    {
        /// <summary>
        /// Every product gets these fixed price fields; in Unity IAP they are filled from the
        /// store's product data after initialization.
        /// </summary>
        public string localizedPriceString = "$0.99", isoCurrencyCode = "USD";
        public decimal localizedPrice = 0.99m;
    }

    public class Product
    {
        public ProductDefinition definition;
        public ProductMetadata metadata = new ProductMetadata();
        public bool availableToPurchase = true;
        public string transactionID, receipt;
        public bool hasReceipt => receipt != null;
    }

    public class ProductCollection
    {
        readonly List<Product> list;
        internal ProductCollection(List<Product> list) { this.list = list; }
        public Product WithID(string id) => list.Find(p => p.definition.id == id);
        public Product[] all => list.ToArray();
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; }
        internal PurchaseEventArgs(Product product) { purchasedProduct = product; }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<Product> products = new List<Product>();

        public static ConfigurationBuilder Instance(IPurchasingModule module) => new ConfigurationBuilder();

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            products.Add(new Product { definition = new ProductDefinition { id = id, storeSpecificId = id, type = type } });
            return this;
        }
    }

    /// <summary>Initialize answers at once. Every purchase fails as cancelled; only TestPays makes one succeed.</summary>
    public static class UnityPurchasing
    {
        static IStoreListener listener;
        static Store store;

        class Store : IStoreController, IExtensionProvider, IAppleExtensions
        {
            public ProductCollection products { get; set; }
            /// <summary>
            /// The result arrives synchronously, inside this call. Unity IAP instead hands the
            /// purchase to the platform store and reports success or failure later.
            /// </summary>
            public void InitiatePurchase(Product product) => listener.OnPurchaseFailed(product, PurchaseFailureReason.UserCancelled);
            public T GetExtension<T>() where T : IStoreExtension => this is T t ? t : default;
            public void RestoreTransactions(Action<bool> callback) => callback?.Invoke(true);  // nothing to restore
        }

        public static void Initialize(IStoreListener storeListener, ConfigurationBuilder builder)
        {
            listener = storeListener;
            store = new Store { products = new ProductCollection(builder.products) };
            // Unity IAP calls OnInitialized later, once the store has returned product data. Here
            // it runs before Initialize returns, so code placed after Initialize already sees a
            // set-up store.
            listener.OnInitialized(store, store);
        }

        /// <summary>For tests only: the product gets a receipt and the listener's ProcessPurchase is called.</summary>
        public static PurchaseProcessingResult TestPays(string productId)
        {
            var p = store?.products.WithID(productId) ?? throw new InvalidOperationException("billing not initialized or no product " + productId);
            p.transactionID = "TEST." + Guid.NewGuid().ToString("N");
            p.receipt = "{\"Store\":\"Test\",\"TransactionID\":\"" + p.transactionID + "\",\"Payload\":\"\"}";
            return listener.ProcessPurchase(new PurchaseEventArgs(p));
        }
    }
}
