// Stand-in for Unity IAP (UnityEngine.Purchasing): initialising reports the builder's products on a later frame; purchases are answered unpaid unless a test calls StandInStore.PayForTests(true).
using System.Collections.Generic;
using System.Linq;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable }

    public enum InitializationFailureReason { PurchasingUnavailable }

    public enum PurchaseProcessingResult { Complete, Pending }

    public enum PurchaseFailureReason { UserCancelled }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);

        void OnInitializeFailed(InitializationFailureReason error);

        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);

        void OnPurchaseFailed(Product i, PurchaseFailureReason p);
    }

    public interface IStoreController
    {
        ProductCollection products { get; }

        void InitiatePurchase(Product product);
    }

    public interface IExtensionProvider
    {
    }

    public class StandardPurchasingModule
    {
        StandardPurchasingModule() { }

        public static StandardPurchasingModule Instance() { return new StandardPurchasingModule(); }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> products = new List<ProductDefinition>();

        ConfigurationBuilder() { }

        public static ConfigurationBuilder Instance(StandardPurchasingModule module) { return new ConfigurationBuilder(); }

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            products.Add(new ProductDefinition(id, type));
            return this;
        }
    }

    public class ProductDefinition
    {
        internal ProductDefinition(string id, ProductType type)
        {
            this.id = id;
            this.type = type;
        }

        public string id { get; private set; }

        public ProductType type { get; private set; }
    }

    public class Product
    {
        internal Product(ProductDefinition definition) { this.definition = definition; }

        public ProductDefinition definition { get; private set; }

        /// <summary>
        /// This is always true in this stub, while Unity IAP reports whether the store lists the
        /// product.
        /// </summary>
        public bool availableToPurchase { get { return true; } }

        /// <summary>The store's receipt once paid, else null.</summary>
        public string receipt { get; internal set; }
    }

    public class ProductCollection
    {
        readonly List<Product> all;

        internal ProductCollection(IEnumerable<Product> products) { all = products.ToList(); }

        public Product WithID(string id) { return all.FirstOrDefault(p => p.definition.id == id); }
    }

    public class PurchaseEventArgs
    {
        internal PurchaseEventArgs(Product product) { purchasedProduct = product; }

        public Product purchasedProduct { get; private set; }
    }

    public static class UnityPurchasing
    {
        /// <summary>
        /// Initialization always succeeds in this stub, so OnInitializeFailed is never called, and
        /// the controller also serves as the extension provider.
        /// </summary>
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            var controller = new StandInStore(listener, builder.products.Select(d => new Product(d)));
            Engine.Later(() => listener.OnInitialized(controller, controller));
        }
    }

    /// <summary>The billing stand-in's store: each purchase is answered on a later frame.</summary>
    public sealed class StandInStore : IStoreController, IExtensionProvider
    {
        static readonly JsonSerializerOptions plain = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
        static bool pays;
        static int orders;

        readonly IStoreListener listener;

        internal StandInStore(IStoreListener listener, IEnumerable<Product> products)
        {
            this.listener = listener;
            this.products = new ProductCollection(products);
        }

        /// <summary>For tests only: true makes every later purchase paid, with a receipt in the store's shape.</summary>
        public static void PayForTests(bool pay) { pays = pay; }

        public ProductCollection products { get; private set; }

        public void InitiatePurchase(Product product)
        {
            Engine.Later(() =>
            {
                if (!pays)
                {
                    listener.OnPurchaseFailed(product, PurchaseFailureReason.UserCancelled);
                    return;
                }
                orders++;
                product.receipt = Receipt(product, "stand-in-token-" + product.definition.id + "-" + orders);
                // The PurchaseProcessingResult returned here is ignored, so a Pending purchase is
                // never delivered again. Unity IAP delivers pending purchases again until they are
                // confirmed.
                listener.ProcessPurchase(new PurchaseEventArgs(product));
            });
        }

        /// <summary>{"Store":..,"TransactionID":..,"Payload":"{\"json\":\"{\\\"purchaseToken\\\":..}\",\"signature\":\"\"}"}</summary>
        static string Receipt(Product product, string token)
        {
            var purchase = JsonSerializer.Serialize(new Dictionary<string, object>
            {
                { "orderId", "GPA.STAND-IN-" + orders },
                { "productId", product.definition.id },
                { "purchaseToken", token },
            }, plain);
            var payload = JsonSerializer.Serialize(new Dictionary<string, string> { { "json", purchase }, { "signature", string.Empty } }, plain);
            return JsonSerializer.Serialize(new Dictionary<string, string>
            {
                { "Store", "GooglePlay" },
                { "TransactionID", token },
                { "Payload", payload },
            }, plain);
        }
    }
}

namespace UnityEngine.Purchasing.Security
{
    public class CrossPlatformValidator
    {
        public CrossPlatformValidator(byte[] googlePublicKey, byte[] appleRootCert, string appBundleId) { }
    }

    public static class GooglePlayTangle
    {
        public static byte[] Data() { return new byte[0]; }
    }

    public static class AppleTangle
    {
        public static byte[] Data() { return new byte[0]; }
    }
}
