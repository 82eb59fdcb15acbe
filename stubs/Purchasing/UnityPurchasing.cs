// Stand-in for Unity IAP (UnityEngine.Purchasing), the store: it answers unpaid. Initialize lists
// every added product (price "—"), every purchase fails with PaymentDeclined and a restore finds
// nothing, all on the next frame. Only a test's call to UnityPurchasing.CompletePurchase pays.
using System;
using System.Collections.Generic;
using System.Linq;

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
        void OnPurchaseFailed(Product product, PurchaseFailureReason reason);
    }

    public interface IPurchasingModule
    {
    }

    public class StandardPurchasingModule : IPurchasingModule
    {
        public static StandardPurchasingModule Instance()
        {
            return new StandardPurchasingModule();
        }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> products = new List<ProductDefinition>();

        /// <summary>
        /// Both module arguments are ignored, and every builder starts with no products.
        /// </summary>
        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest)
        {
            return new ConfigurationBuilder();
        }

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            products.Add(new ProductDefinition { id = id, storeSpecificId = id, type = type });
            return this;
        }
    }

    public class ProductDefinition
    {
        public string id { get; internal set; }
        public string storeSpecificId { get; internal set; }
        public ProductType type { get; internal set; }
    }

    public class ProductMetadata
    {
        public string localizedPriceString { get; internal set; }
        public decimal localizedPrice { get; internal set; }
        public string isoCurrencyCode { get; internal set; }
        public string localizedTitle { get; internal set; }
    }

    public class Product
    {
        public ProductDefinition definition { get; internal set; }
        public ProductMetadata metadata { get; internal set; }
        public bool availableToPurchase { get; internal set; }
        public bool hasReceipt { get; internal set; }
        public string receipt { get; internal set; }
        public string transactionID { get; internal set; }

        internal Product(ProductDefinition definition, bool available)
        {
            this.definition = definition;
            metadata = new ProductMetadata { localizedPriceString = "—", isoCurrencyCode = string.Empty, localizedTitle = definition.id };
            availableToPurchase = available;
        }
    }

    public class ProductCollection
    {
        public Product[] all { get; internal set; }

        public Product WithID(string id)
        {
            return all.FirstOrDefault(p => p.definition.id == id);
        }
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; internal set; }
    }

    public interface IStoreExtension
    {
    }

    public interface IAppleExtensions : IStoreExtension
    {
        void RestoreTransactions(Action<bool> callback);
    }

    public interface IGooglePlayStoreExtensions : IStoreExtension
    {
        void RestoreTransactions(Action<bool> callback);
    }

    public interface IExtensionProvider
    {
        T GetExtension<T>() where T : IStoreExtension;
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(string productId);
        void InitiatePurchase(Product product);
        void ConfirmPendingPurchase(Product product);
    }

    internal class Store : IStoreController, IExtensionProvider, IAppleExtensions, IGooglePlayStoreExtensions
    {
        internal IStoreListener listener;

        public ProductCollection products { get; internal set; }

        internal Product find(string productId)
        {
            return products.WithID(productId) ?? new Product(new ProductDefinition { id = productId, storeSpecificId = productId }, false);
        }

        public void InitiatePurchase(string productId)
        {
            InitiatePurchase(find(productId));
        }

        public void InitiatePurchase(Product product)
        {
            var reason = product.availableToPurchase ? PurchaseFailureReason.PaymentDeclined : PurchaseFailureReason.ProductUnavailable;
            Headless.Post(() => listener.OnPurchaseFailed(product, reason));
        }

        /// <summary>
        /// Confirming a pending purchase does nothing in this stub, whereas Unity IAP finishes the
        /// transaction that ProcessPurchase left as Pending.
        /// </summary>
        public void ConfirmPendingPurchase(Product product)
        {
        }

        public T GetExtension<T>() where T : IStoreExtension
        {
            return (T)(object)this;
        }

        public void RestoreTransactions(Action<bool> callback)
        {
            Headless.Post(() => callback(true));
        }
    }

    public static class UnityPurchasing
    {
        private static Store store;

        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            var current = new Store { listener = listener };
            current.products = new ProductCollection { all = builder.products.Select(d => new Product(d, true)).ToArray() };
            store = current;
            Headless.Post(() => listener.OnInitialized(current, current));
        }

        public static void CompletePurchase(string productId)
        {
            Product product = store.find(productId);
            product.transactionID = Guid.NewGuid().ToString();
            product.hasReceipt = true;
            product.receipt = "{\"Store\":\"fake\",\"TransactionID\":\"" + product.transactionID + "\",\"Payload\":\"{\\\"json\\\":\\\"{}\\\",\\\"signature\\\":\\\"\\\"}\"}";
            // The PurchaseProcessingResult returned by ProcessPurchase is dropped, so Complete and
            // Pending behave alike here; in Unity IAP a Pending result keeps the transaction open
            // until ConfirmPendingPurchase.
            store.listener.ProcessPurchase(new PurchaseEventArgs { purchasedProduct = product });
        }
    }
}
