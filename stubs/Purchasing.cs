// Stand-in for Unity IAP (UnityEngine.Purchasing): there is no store here. Initializing succeeds with the builder's
// products, each with a price text; a purchase answers unpaid (OnPurchaseFailed, PaymentDeclined) unless a test called
// TestStore.ApproveNextPurchase() first; restoring transactions reports false.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace UnityEngine.Purchasing
{
    /// <summary>Test-only hook: the one next purchase goes through (ProcessPurchase) instead of failing unpaid.</summary>
    public static class TestStore
    {
        internal static bool approveNext;
        public static void ApproveNextPurchase() => approveNext = true;
    }

    public enum ProductType { Consumable, NonConsumable }
    public enum PurchaseProcessingResult { Complete }
    public enum InitializationFailureReason { }
    public enum PurchaseFailureReason { PaymentDeclined }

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

    public interface IExtensionProvider
    {
        T GetExtension<T>() where T : IStoreExtension;
    }

    public interface IAppleExtensions : IStoreExtension
    {
        void RestoreTransactions(Action<bool> callback);
    }

    public static class GooglePlay { public const string Name = "GooglePlay"; }
    public static class AppleAppStore { public const string Name = "AppleAppStore"; }

    /// <summary>Store-specific ids of a product (kept; this store uses the product's own id).</summary>
    public class IDs : IEnumerable<KeyValuePair<string, string>>
    {
        readonly Dictionary<string, string> _ids = new Dictionary<string, string>();
        public void Add(string id, params string[] stores) { foreach (var store in stores) _ids[store] = id; }
        public IEnumerator<KeyValuePair<string, string>> GetEnumerator() => _ids.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class StandardPurchasingModule
    {
        public static StandardPurchasingModule Instance() => new StandardPurchasingModule();
    }

    public class ConfigurationBuilder
    {
        internal readonly List<Product> products = new List<Product>();
        public static ConfigurationBuilder Instance(StandardPurchasingModule module) => new ConfigurationBuilder();

        public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
        {
            // The ProductType and store ids are dropped here, whereas Unity IAP keeps the type on
            // the definition and takes the price text from the store.
            products.Add(new Product(new ProductDefinition(id, type), new ProductMetadata(PriceText(id))));
            return this;
        }

        // One price format for all: a product id ending in a number N costs $N-0.01 (gold5: $4.99); others $0.99.
        static string PriceText(string id)
        {
            var digits = new string(id.Reverse().TakeWhile(char.IsDigit).Reverse().ToArray());
            decimal price = digits == "" ? 0.99m : decimal.Parse(digits, CultureInfo.InvariantCulture) - 0.01m;
            return "$" + price.ToString("0.00", CultureInfo.InvariantCulture);
        }
    }

    /// <summary>
    /// Unity IAP answers after reaching the store, but here the listener's OnInitialized runs
    /// inside the caller's own Initialize call.
    /// </summary>
    public static class UnityPurchasing
    {
        /// <summary>Initializes at once: listener.OnInitialized with the builder's products.</summary>
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder) =>
            listener.OnInitialized(new StoreController(listener, builder.products), new ExtensionProvider());
    }

    public class ProductDefinition
    {
        public ProductDefinition(string id, ProductType type) { this.id = id; }
        public string id { get; }
        public string storeSpecificId => id;
    }

    public class ProductMetadata
    {
        public ProductMetadata(string localizedPriceString) { this.localizedPriceString = localizedPriceString; }
        public string localizedPriceString { get; }
    }

    public class Product
    {
        internal Product(ProductDefinition definition, ProductMetadata metadata) { this.definition = definition; this.metadata = metadata; }
        public ProductDefinition definition { get; }
        public ProductMetadata metadata { get; }
        /// <summary>
        /// Always true here, whereas in Unity IAP the store decides this for each product.
        /// </summary>
        public bool availableToPurchase => true;
    }

    public class ProductCollection
    {
        internal ProductCollection(List<Product> products) { all = products.ToArray(); }
        public Product[] all { get; }
        public Product WithID(string id) => all.FirstOrDefault(p => p.definition.id == id);
    }

    public class PurchaseEventArgs
    {
        internal PurchaseEventArgs(Product purchasedProduct) { this.purchasedProduct = purchasedProduct; }
        public Product purchasedProduct { get; }
    }

    class StoreController : IStoreController
    {
        readonly IStoreListener _listener;
        internal StoreController(IStoreListener listener, List<Product> products) { _listener = listener; this.products = new ProductCollection(products); }
        public ProductCollection products { get; }

        // Unpaid unless a test approved the next purchase.
        public void InitiatePurchase(Product product)
        {
            // Either answer reaches the listener before InitiatePurchase returns, whereas Unity
            // IAP answers later, and the result of ProcessPurchase is ignored.
            if (TestStore.approveNext)
            {
                TestStore.approveNext = false;
                _listener.ProcessPurchase(new PurchaseEventArgs(product));
            }
            else _listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
        }
    }

    class ExtensionProvider : IExtensionProvider, IAppleExtensions
    {
        public T GetExtension<T>() where T : IStoreExtension => this is T extension ? extension : default;
        public void RestoreTransactions(Action<bool> callback) => callback(false);
    }
}
