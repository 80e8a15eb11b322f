// Stand-in for Unity IAP (UnityEngine.Purchasing): the store initialises with the products the game configured, priced
// from the catalogue the host gives it (StandInStore.Prices), and answers unpaid: a purchase fails unless a test sets
// StandInStore.PurchasesSucceed.
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace UnityEngine.Purchasing
{
    public enum ProductType
    {
        Consumable,
        NonConsumable
    }

    public enum InitializationFailureReason
    {
    }

    public enum PurchaseFailureReason
    {
        PaymentDeclined
    }

    public enum PurchaseProcessingResult
    {
        Complete,
        Pending
    }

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
        void ConfirmPendingPurchase(Product product);
    }

    public interface IExtensionProvider
    {
        T GetExtension<T>();
    }

    public interface IAppleExtensions
    {
        void RestoreTransactions(Action<bool> callback);
    }

    public class StandardPurchasingModule
    {
        static readonly StandardPurchasingModule instance = new StandardPurchasingModule();

        public static StandardPurchasingModule Instance()
        {
            return instance;
        }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> definitions = new List<ProductDefinition>();

        public static ConfigurationBuilder Instance(StandardPurchasingModule module)
        {
            return new ConfigurationBuilder();
        }

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            definitions.Add(new ProductDefinition(id, id));
            return this;
        }
    }

    public class ProductDefinition
    {
        public string id { get; private set; }
        public string storeSpecificId { get; private set; }
        internal ProductDefinition(string id, string storeSpecificId)
        {
            this.id = id;
            this.storeSpecificId = storeSpecificId;
        }
    }

    public class ProductMetadata
    {
        /// <summary>The catalogue's price, or "" for a product it does not price.</summary>
        public string localizedPriceString { get; private set; }

        internal ProductMetadata(string localizedPriceString)
        {
            this.localizedPriceString = localizedPriceString;
        }
    }

    public class Product
    {
        public ProductDefinition definition { get; private set; }
        public ProductMetadata metadata { get; private set; }
        public bool availableToPurchase { get; private set; }
        /// <summary>Null until the product is bought.</summary>
        public string receipt { get; internal set; }
        public string transactionID { get; internal set; }

        internal Product(ProductDefinition definition)
        {
            this.definition = definition;
            string price;
            metadata = new ProductMetadata(StandInStore.Prices.TryGetValue(definition.id, out price) ? price : "");
            availableToPurchase = true;
        }
    }

    public class ProductCollection
    {
        readonly Dictionary<string, Product> byId = new Dictionary<string, Product>();

        internal ProductCollection(IEnumerable<ProductDefinition> definitions)
        {
            foreach (ProductDefinition definition in definitions)
            {
                byId[definition.id] = new Product(definition);
            }
        }

        /// <summary>Null for an id that was not configured.</summary>
        public Product WithID(string id)
        {
            Product product;
            return id != null && byId.TryGetValue(id, out product) ? product : null;
        }
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; private set; }

        internal PurchaseEventArgs(Product purchasedProduct)
        {
            this.purchasedProduct = purchasedProduct;
        }
    }

    public static class UnityPurchasing
    {
        /// <summary>Answers at once: the store is ready with the products the builder holds.</summary>
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            var store = new StandInStore(listener, new ProductCollection(builder.definitions));
            listener.OnInitialized(store, store);
        }
    }

    /// <summary>
    /// The store behind UnityPurchasing.Initialize. It answers unpaid: InitiatePurchase logs the decline and ends in
    /// OnPurchaseFailed.
    /// Only a test's own call may set PurchasesSucceed; then the purchase is handed to ProcessPurchase with a
    /// Google-Play-shaped receipt, and a Pending result stays in PendingPurchases until it is confirmed.
    /// </summary>
    public class StandInStore : IStoreController, IExtensionProvider, IAppleExtensions
    {
        /// <summary>Test-only switch; false (unpaid) unless a test sets it.</summary>
        public static bool PurchasesSucceed { get; set; }

        /// <summary>The store's catalogue: the localized price of each product id.</summary>
        public static readonly Dictionary<string, string> Prices = new Dictionary<string, string>();

        /// <summary>Purchases handed to the game that it has not confirmed yet.</summary>
        public static readonly List<Product> PendingPurchases = new List<Product>();

        readonly IStoreListener listener;

        public ProductCollection products { get; private set; }

        internal StandInStore(IStoreListener listener, ProductCollection products)
        {
            this.listener = listener;
            this.products = products;
        }

        public void InitiatePurchase(Product product)
        {
            if (!PurchasesSucceed)
            {
                Debug.Log("store: " + product.definition.id + " declined (unpaid)");
                listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                return;
            }
            string orderId = Guid.NewGuid().ToString("N");
            string purchaseJson = JsonConvert.SerializeObject(new Dictionary<string, object>
            {
                { "orderId", orderId },
                { "productId", product.definition.storeSpecificId }
            });
            string payload = JsonConvert.SerializeObject(new Dictionary<string, object>
            {
                { "json", purchaseJson },
                { "signature", "" }
            });
            product.transactionID = orderId;
            product.receipt = JsonConvert.SerializeObject(new Dictionary<string, object>
            {
                { "Store", "GooglePlay" },
                { "TransactionID", orderId },
                { "Payload", payload }
            });
            if (listener.ProcessPurchase(new PurchaseEventArgs(product)) == PurchaseProcessingResult.Pending)
            {
                PendingPurchases.Add(product);
            }
        }

        public void ConfirmPendingPurchase(Product product)
        {
            PendingPurchases.Remove(product);
        }

        public T GetExtension<T>()
        {
            return this is T ? (T)(object)this : default(T);
        }

        /// <summary>Nothing was ever paid for here, so there is nothing to restore.</summary>
        public void RestoreTransactions(Action<bool> callback)
        {
            callback(true);
        }
    }
}
