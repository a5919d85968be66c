// Stand-in for Unity IAP (UnityEngine.Purchasing), a billing service: it answers every purchase
// unpaid (OnPurchaseFailed) unless a test's own call has set ApprovePurchases. An approved
// purchase gets a Google Play form receipt; a bought non-consumable keeps it for later
// initializations, as the store's account would. MiniJson parses JSON for real through Newtonsoft.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable, Subscription }
    public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }
    public enum PurchaseFailureReason { PurchasingUnavailable, UserCancelled, PaymentDeclined, Unknown }
    public enum PurchaseProcessingResult { Complete, Pending }

    public interface IPurchasingModule { }
    public interface IStoreExtension { }
    public interface IAppleExtensions : IStoreExtension { void RestoreTransactions(Action<bool> callback); }

    public interface IExtensionProvider { T GetExtension<T>() where T : IStoreExtension; }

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

    public class StandardPurchasingModule : IPurchasingModule
    {
        public static StandardPurchasingModule Instance() { return new StandardPurchasingModule(); }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> products = new List<ProductDefinition>();
        /// <summary>
        /// The modules are ignored here, while Unity IAP chooses its stores from them.
        /// </summary>
        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest) { return new ConfigurationBuilder(); }
        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            products.Add(new ProductDefinition { id = id, storeSpecificId = id, type = type });
            return this;
        }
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
        public string receipt;
        public bool hasReceipt { get { return !string.IsNullOrEmpty(receipt); } }
    }

    public class ProductCollection
    {
        internal readonly List<Product> list = new List<Product>();
        public Product WithID(string id) { return list.FirstOrDefault(p => p.definition.id == id); }
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; internal set; }
    }

    public static class UnityPurchasing
    {
        /// <summary>Set only by a test's own call; otherwise every purchase is answered unpaid.</summary>
        public static bool ApprovePurchases;
        static readonly Dictionary<string, string> ownedReceipts = new Dictionary<string, string>();

        /// <summary>A new store account: nothing owned, purchases unpaid.</summary>
        public static void Reset()
        {
            ApprovePurchases = false;
            ownedReceipts.Clear();
        }

        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            var store = new Store { listener = listener };
            foreach (var d in builder.products)
            {
                string receipt;
                ownedReceipts.TryGetValue(d.id, out receipt);
                store.products.list.Add(new Product { definition = d, receipt = receipt });
            }
            // Called at once inside Initialize, and OnInitializeFailed is never called; Unity IAP
            // answers later, once the store replies, and can report a failure.
            listener.OnInitialized(store, store);
        }

        class Store : IStoreController, IExtensionProvider
        {
            internal IStoreListener listener;
            public ProductCollection products { get; } = new ProductCollection();
            /// <summary>
            /// Every extension is null here, so a call such as RestoreTransactions on the result
            /// throws; Unity IAP hands back the store's extension objects.
            /// </summary>
            public T GetExtension<T>() where T : IStoreExtension { return default(T); }

            public void InitiatePurchase(Product product)
            {
                if (!ApprovePurchases)
                {
                    listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                    return;
                }
                string json = JsonConvert.SerializeObject(new { orderId = Guid.NewGuid().ToString(), productId = product.definition.id, purchaseState = 0 });
                string payload = JsonConvert.SerializeObject(new { json = json, signature = string.Empty });
                product.receipt = JsonConvert.SerializeObject(new { Store = "GooglePlay", TransactionID = Guid.NewGuid().ToString(), Payload = payload });
                if (product.definition.type == ProductType.NonConsumable) ownedReceipts[product.definition.id] = product.receipt;
                // The Complete or Pending answer is ignored here; Unity IAP keeps a Pending
                // purchase open and delivers it again until it is confirmed.
                listener.ProcessPurchase(new PurchaseEventArgs { purchasedProduct = product });
            }
        }
    }

    public static class MiniJson
    {
        /// <summary>Objects to Dictionary, arrays to List, integers to long, other numbers to double; null when not JSON.</summary>
        public static object JsonDecode(string json)
        {
            try { return Convert(JToken.Parse(json)); }
            catch (JsonException) { return null; }
        }

        static object Convert(JToken t)
        {
            switch (t.Type)
            {
                case JTokenType.Object: return ((JObject)t).Properties().ToDictionary(p => p.Name, p => Convert(p.Value));
                case JTokenType.Array: return t.Select(Convert).ToList();
                case JTokenType.Integer: return (long)t;
                case JTokenType.Float: return (double)t;
                case JTokenType.Boolean: return (bool)t;
                case JTokenType.Null: return null;
                default: return (string)t;
            }
        }
    }
}
