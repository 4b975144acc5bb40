// Billing-service stand-in for Unity IAP (UnityEngine.Purchasing): a store that answers unpaid.
// It initialises a second after it is asked, with every product available and no receipt, and every purchase fails
// (OnPurchaseFailed, PaymentDeclined). Only a test's own call to FakeStore.MarkPaid(productId)
// marks a product paid: from then on its purchase succeeds (ProcessPurchase) and it has a receipt.
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable, Subscription }
    public enum PurchaseProcessingResult { Complete, Pending }
    public enum PurchaseFailureReason { PurchasingUnavailable, ExistingPurchasePending, ProductUnavailable, SignatureInvalid, UserCancelled, PaymentDeclined, DuplicateTransaction, Unknown }
    public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }
    public enum Result { True, False, Unsupported }

    public interface IStoreListener
    {
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product i, PurchaseFailureReason p);
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
    }

    /// <summary>
    /// Empty here, while Unity IAP's IExtensionProvider offers GetExtension&lt;T&gt;() for
    /// store-specific extensions.
    /// </summary>
    public interface IExtensionProvider { }

    public static class FakeStore
    {
        static readonly HashSet<string> paid = new HashSet<string>();

        /// <summary>For tests only: the store treats the product as paid from now on.</summary>
        public static void MarkPaid(string productId) { paid.Add(productId); }

        /// <summary>For tests only: a new player's account, nothing paid.</summary>
        public static void Reset() { paid.Clear(); }

        internal static bool IsPaid(string productId) { return paid.Contains(productId); }
    }

    public class StandardPurchasingModule
    {
        static readonly StandardPurchasingModule instance = new StandardPurchasingModule();
        public static StandardPurchasingModule Instance() { return instance; }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> products = new List<ProductDefinition>();
        public static ConfigurationBuilder Instance(StandardPurchasingModule module) { return new ConfigurationBuilder(); }
        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            // The ProductType argument is dropped: a definition here keeps only the id, while
            // Unity IAP's also records the type.
            products.Add(new ProductDefinition(id));
            return this;
        }
    }

    public class ProductDefinition
    {
        public string id { get; private set; }
        internal ProductDefinition(string id) { this.id = id; }
    }

    public class Product
    {
        public ProductDefinition definition { get; private set; }
        public bool availableToPurchase { get { return true; } }
        public bool hasReceipt { get { return FakeStore.IsPaid(definition.id); } }
        internal Product(ProductDefinition definition) { this.definition = definition; }
    }

    public class ProductCollection
    {
        readonly List<Product> all = new List<Product>();
        internal ProductCollection(IEnumerable<ProductDefinition> definitions)
        {
            foreach (ProductDefinition d in definitions) all.Add(new Product(d));
        }
        public Product WithID(string id) { return all.Find(p => p.definition.id == id); }
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; private set; }
        internal PurchaseEventArgs(Product product) { purchasedProduct = product; }
    }

    public static class UnityPurchasing
    {
        /// <summary>Answers as a store does, a second later: OnInitialized with the builder's products.</summary>
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            GameObject go = new GameObject("[Store]");
            Object.DontDestroyOnLoad(go);
            go.AddComponent<StoreAnswer>().answer = () =>
            {
                FakeStoreController controller = new FakeStoreController(listener, new ProductCollection(builder.products));
                Debug.Log("IAP initialised: " + builder.products.Count + " products");
                listener.OnInitialized(controller, controller);
                Object.Destroy(go);
            };
        }
    }

    class StoreAnswer : MonoBehaviour
    {
        internal System.Action answer;

        System.Collections.IEnumerator Start()
        {
            yield return new WaitForSeconds(1f);
            answer();
        }
    }

    class FakeStoreController : IStoreController, IExtensionProvider
    {
        readonly IStoreListener listener;
        public ProductCollection products { get; private set; }

        public FakeStoreController(IStoreListener listener, ProductCollection products)
        {
            this.listener = listener;
            this.products = products;
        }

        public void InitiatePurchase(Product product)
        {
            if (FakeStore.IsPaid(product.definition.id))
            {
                Debug.Log("IAP purchase paid: " + product.definition.id);
                // The returned PurchaseProcessingResult is ignored here, whereas in Unity IAP a
                // Pending result keeps the transaction open until it is confirmed.
                listener.ProcessPurchase(new PurchaseEventArgs(product));
            }
            else
            {
                Debug.Log("IAP purchase failed: " + product.definition.id);
                listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
            }
        }
    }

    /// <summary>Reads a subscription product's receipt: subscribed and auto-renewing while it has one.</summary>
    public class SubscriptionManager
    {
        readonly Product product;
        /// <summary>
        /// intro_json is ignored and no receipt is parsed, unlike Unity IAP, which reads expiry and
        /// renewal from it.
        /// </summary>
        public SubscriptionManager(Product product, string intro_json) { this.product = product; }
        public SubscriptionInfo getSubscriptionInfo() { return new SubscriptionInfo(product.hasReceipt); }
    }

    public class SubscriptionInfo
    {
        readonly bool active;
        internal SubscriptionInfo(bool active) { this.active = active; }
        public Result isSubscribed() { return active ? Result.True : Result.False; }
        public Result isAutoRenewing() { return active ? Result.True : Result.False; }
    }
}
