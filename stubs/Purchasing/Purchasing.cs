// Stand-in for the in-app purchasing SDK (namespace UnityEngine.Purchasing): products and the
// store as the game's PurchaserManager and src/ use them. Billing is not rebuilt: initialising
// gives a store holding the configured products, and a purchase fails (PaymentDeclined) unless a
// test has set StandInStore.PayNext; then that one purchase succeeds and ProcessPurchase gets the
// product with a stand-in receipt ({"Store", "TransactionID", "Payload": "{json, signature}"}).
// Answers come at once, inside the call.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable }
    public enum InitializationFailureReason { NoProductsAvailable }
    public enum PurchaseFailureReason { ProductUnavailable, PaymentDeclined }
    public enum PurchaseProcessingResult { Complete }

    public class ProductDefinition
    {
        public readonly string id, storeSpecificId;
        public readonly ProductType type;
        internal ProductDefinition(string id, string storeSpecificId, ProductType type) { this.id = id; this.storeSpecificId = storeSpecificId; this.type = type; }
    }

    public class ProductMetadata
    {
        public readonly string localizedPriceString, localizedDescription;
        internal ProductMetadata(string price, string description) { localizedPriceString = price; localizedDescription = description; }
    }

    public class Product
    {
        public readonly ProductDefinition definition;
        public readonly ProductMetadata metadata;
        public string receipt { get; internal set; }
        public string transactionID { get; internal set; }
        /// <summary>
        /// The price is always "$0.99" and the description is the product id here, whereas Unity
        /// IAP fills a product's metadata from what the store returns.
        /// </summary>
        internal Product(ProductDefinition d) { definition = d; metadata = new ProductMetadata("$0.99", d.id); }
    }

    public class ProductCollection
    {
        internal readonly List<Product> list = new List<Product>();
        public Product[] all { get { return list.ToArray(); } }
        public Product WithID(string id) { return list.FirstOrDefault(p => p.definition.id == id); }
    }

    public class PurchaseEventArgs
    {
        public readonly Product purchasedProduct;
        internal PurchaseEventArgs(Product p) { purchasedProduct = p; }
    }

    public interface IPurchasingModule { }
    public interface IExtensionProvider { }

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
        void OnPurchaseFailed(Product product, PurchaseFailureReason reason);
    }

    public class StandardPurchasingModule : IPurchasingModule
    {
        static readonly StandardPurchasingModule instance = new StandardPurchasingModule();
        public static StandardPurchasingModule Instance() { return instance; }
    }

    public static class AppleAppStore { public const string Name = "AppleAppStore"; }
    public static class GooglePlay { public const string Name = "GooglePlay"; }

    /// <summary>A product's id in each store: Add(storeId, storeName...).</summary>
    public class IDs : IEnumerable<KeyValuePair<string, string>>
    {
        readonly Dictionary<string, string> byStore = new Dictionary<string, string>();
        public void Add(string id, params string[] stores) { foreach (string s in stores) byStore[s] = id; }
        internal string For(string store, string fallback) { return byStore.TryGetValue(store, out string id) ? id : fallback; }
        public IEnumerator<KeyValuePair<string, string>> GetEnumerator() { return byStore.GetEnumerator(); }
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> products = new List<ProductDefinition>();
        /// <summary>
        /// The modules passed in are ignored in this stub, unlike Unity IAP, where they choose the
        /// store implementation; the store used here is set by StandInStore.StoreName.
        /// </summary>
        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest) { return new ConfigurationBuilder(); }
        public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
        {
            products.Add(new ProductDefinition(id, storeIDs == null ? id : storeIDs.For(StandInStore.StoreName, id), type));
            return this;
        }
    }

    public static class UnityPurchasing
    {
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            if (builder.products.Count == 0) { listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable); return; }
            var store = new StandInStore(listener);
            foreach (ProductDefinition d in builder.products) store.products.list.Add(new Product(d));
            listener.OnInitialized(store, store);
        }
    }

    /// <summary>Stand-in API (not the SDK's): the store that answers unpaid unless a test sets PayNext.</summary>
    public sealed class StandInStore : IStoreController, IExtensionProvider
    {
        /// <summary>Which store's ids the products take (AppleAppStore.Name or GooglePlay.Name).</summary>
        public static string StoreName = GooglePlay.Name;
        static int orders;
        /// <summary>Stand-in API: set by a test, the next purchase is paid (and this is cleared).</summary>
        public static bool PayNext;

        static string Json(Dictionary<string, string> d) { return JsonSerializer.Serialize(d, new JsonSerializerOptions { Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping }); }

        readonly IStoreListener listener;
        readonly ProductCollection _products = new ProductCollection();
        internal StandInStore(IStoreListener listener) { this.listener = listener; }

        public ProductCollection products { get { return _products; } }

        public void InitiatePurchase(Product product)
        {
            if (product == null) { listener.OnPurchaseFailed(null, PurchaseFailureReason.ProductUnavailable); return; }
            if (!PayNext) { listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined); return; }
            PayNext = false;
            product.transactionID = "STANDIN." + (++orders);
            string payload = Json(new Dictionary<string, string>
            {
                ["json"] = Json(new Dictionary<string, string> { ["orderId"] = product.transactionID, ["productId"] = product.definition.storeSpecificId }),
                ["signature"] = "stand-in"
            });
            product.receipt = Json(new Dictionary<string, string> { ["Store"] = StoreName, ["TransactionID"] = product.transactionID, ["Payload"] = payload });
            // The result of ProcessPurchase is discarded, and PurchaseProcessingResult has no
            // Pending value here; in Unity IAP, returning Pending keeps the transaction open until
            // ConfirmPendingPurchase is called.
            listener.ProcessPurchase(new PurchaseEventArgs(product));
        }
    }
}
