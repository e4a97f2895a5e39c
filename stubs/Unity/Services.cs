// Stand-ins for the ad service (UnityEngine.Advertisements) and the billing service
// (UnityEngine.Purchasing). No ad is shown: Show ends at once with the result the host or a test
// chose. Billing answers every purchase unpaid; only a test's own call to
// UnityPurchasing.AnswerPaidForTest makes the next purchase paid.
using System;
using System.Collections.Generic;
using System.Linq;
using Stubs;

namespace UnityEngine.Advertisements
{
    /// <summary>
    /// Imitates the ad and billing services without any network or store, and both answer
    /// synchronously, inside the call, reporting each ad or purchase to Host. IsReady is true once
    /// Initialize has run, and Show passes NextResult straight to the callback. Initialize always
    /// succeeds, GetExtension always returns null and SetPublicKey ignores its key. A purchase is
    /// declined unless AnswerPaidForTest ran before it, and the next purchase clears that flag
    /// whether it is paid or not.
    /// </summary>
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback;
    }

    public static class Advertisement
    {
        static bool initialized;
        /// <summary>How the next ads end; the host or a test chooses.</summary>
        public static ShowResult NextResult = ShowResult.Finished;

        public static void Initialize(string gameId, bool testMode) => initialized = true;
        public static bool IsReady(string placementId) => initialized;
        public static void Show(string placementId, ShowOptions options)
        {
            Host.Report("ad " + NextResult);
            options.resultCallback?.Invoke(NextResult);
        }
    }
}

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable, Subscription }
    public enum PurchaseProcessingResult { Complete, Pending }
    public enum PurchaseFailureReason { PurchasingUnavailable, PaymentDeclined, UserCancelled, Unknown }
    public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason);
    }

    public interface IStoreExtension { }
    public interface IStoreConfiguration { }
    public interface IGooglePlayConfiguration : IStoreConfiguration { void SetPublicKey(string key); }
    public interface IAppleExtensions : IStoreExtension { void RestoreTransactions(Action<bool> callback); }

    public interface IExtensionProvider { T GetExtension<T>() where T : IStoreExtension; }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
    }

    public class ProductDefinition
    {
        public string id, storeSpecificId;
        public ProductType type;
    }

    public class Product
    {
        public ProductDefinition definition;
        public bool availableToPurchase = true;
    }

    public class ProductCollection
    {
        internal List<Product> all = new List<Product>();
        public Product WithID(string id) => all.FirstOrDefault(p => p.definition.id == id);
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; internal set; }
    }

    public class StandardPurchasingModule
    {
        public static StandardPurchasingModule Instance() => new StandardPurchasingModule();
    }

    public class ConfigurationBuilder : IGooglePlayConfiguration
    {
        internal List<Product> products = new List<Product>();
        public static ConfigurationBuilder Instance(StandardPurchasingModule module) => new ConfigurationBuilder();
        public T Configure<T>() where T : IStoreConfiguration => (T)(object)this;
        public void SetPublicKey(string key) { }
        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            products.Add(new Product { definition = new ProductDefinition { id = id, storeSpecificId = id, type = type } });
            return this;
        }
    }

    public static class UnityPurchasing
    {
        static bool answerPaid;

        /// <summary>For a test alone: the store answers the next purchase as paid.</summary>
        public static void AnswerPaidForTest() => answerPaid = true;

        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder) =>
            listener.OnInitialized(new Store(listener, builder.products), new Extensions());

        class Extensions : IExtensionProvider
        {
            public T GetExtension<T>() where T : IStoreExtension => default;
        }

        class Store : IStoreController
        {
            readonly IStoreListener listener;
            public ProductCollection products { get; } = new ProductCollection();
            public Store(IStoreListener listener, List<Product> products) { this.listener = listener; this.products.all = products; }

            public void InitiatePurchase(Product product)
            {
                bool paid = answerPaid;
                answerPaid = false;
                Host.Report("purchase " + product.definition.id + (paid ? " paid" : " unpaid"));
                if (paid) listener.ProcessPurchase(new PurchaseEventArgs { purchasedProduct = product });
                else listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
            }
        }
    }
}
