// Stand-in for Unity In-App Purchasing (UnityEngine.Purchasing), reduced to what an IAB manager
// needs: products by id with a price, initialize -> OnInitialized, purchase -> OnPurchaseFailed
// (PaymentDeclined: the store answers every purchase unpaid). Only a test may set
// StoreStandIn.AnswerPaid, which makes purchases go to ProcessPurchase. Answers arrive on the engine
// thread on a later frame; each step is written to the log.
using System.Collections.Generic;
using StubsInternal;

namespace UnityEngine.Purchasing
{
    // The store's side: the price list it answers with, and how it answers purchases.
    public static class StoreStandIn
    {
        // Product id -> localized price text, as the store answers it. Products the game configures
        // that are not listed here come back unavailable, with no price. The prices are the stand-in's
        // own (in Toman, the default build's store's currency), not taken from any store console.
        public static readonly Dictionary<string, string> Prices = new Dictionary<string, string>
        {
            { "Package1", "9,000 Toman" },
            { "Package2", "16,000 Toman" },
            { "Package3", "35,000 Toman" },
            { "Package4", "65,000 Toman" },
            { "Package5", "150,000 Toman" },
            { "Package6", "270,000 Toman" },
            { "Package1Discounted", "4,500 Toman" },
            { "Package2Discounted", "8,000 Toman" },
            { "Package3Discounted", "17,500 Toman" },
            { "Package4Discounted", "32,500 Toman" },
            { "Package5Discounted", "75,000 Toman" },
            { "Package6Discounted", "135,000 Toman" },
            { "StarterPack", "8,500 Toman" },
            { "skip2", "49,000 Toman" },
            { "skip3", "99,000 Toman" },
            { "skip4", "199,000 Toman" }
        };

        // False: every purchase is declined (unpaid). Only tests set it.
        public static bool AnswerPaid;

        internal static void Log(string line)
        {
            Debug.Log("[Store] " + line);
        }
    }

    public enum ProductType
    {
        Consumable
    }

    public enum PurchaseFailureReason
    {
        ProductUnavailable,
        PaymentDeclined,
        ExistingPurchasePending
    }

    public class ProductDefinition
    {
        public readonly string id;

        internal ProductDefinition(string id)
        {
            this.id = id;
        }
    }

    public class ProductMetadata
    {
        public readonly string localizedPriceString;

        internal ProductMetadata(string localizedPriceString)
        {
            this.localizedPriceString = localizedPriceString;
        }
    }

    public class Product
    {
        public readonly ProductDefinition definition;
        public readonly ProductMetadata metadata;
        public readonly bool availableToPurchase;

        internal Product(ProductDefinition definition, string price, bool availableToPurchase)
        {
            this.definition = definition;
            metadata = new ProductMetadata(price);
            this.availableToPurchase = availableToPurchase;
        }
    }

    public class ProductCollection
    {
        private readonly Dictionary<string, Product> byId = new Dictionary<string, Product>();

        internal void Add(Product product)
        {
            byId[product.definition.id] = product;
        }

        // The product with that id, or null when the game did not configure it.
        public Product WithID(string id)
        {
            Product product;
            return id != null && byId.TryGetValue(id, out product) ? product : null;
        }
    }

    // The products the game sells, each added with its id.
    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> definitions = new List<ProductDefinition>();

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            definitions.Add(new ProductDefinition(id));
            return this;
        }
    }

    public interface IStoreController
    {
        ProductCollection products { get; }

        void InitiatePurchase(string productId);
    }

    // What the game implements to hear from the store.
    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller);

        // A purchase was paid; the game grants it.
        void ProcessPurchase(Product product);

        void OnPurchaseFailed(Product product, PurchaseFailureReason reason);
    }

    public static class UnityPurchasing
    {
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            List<ProductDefinition> definitions = new List<ProductDefinition>(builder.definitions);
            StoreStandIn.Log("Initialize with " + definitions.Count + " products");
            LaterFrame.Run(() =>
            {
                ProductCollection products = new ProductCollection();
                foreach (ProductDefinition definition in definitions)
                {
                    string price;
                    bool listed = StoreStandIn.Prices.TryGetValue(definition.id, out price);
                    products.Add(new Product(definition, listed ? price : "", listed));
                    StoreStandIn.Log("Product " + definition.id + (listed ? " " + price : " not listed"));
                }
                StoreStandIn.Log("Initialized");
                listener.OnInitialized(new StoreController(listener, products));
            });
        }
    }

    internal sealed class StoreController : IStoreController
    {
        private readonly IStoreListener listener;
        private readonly ProductCollection productCollection;
        private bool purchasing;

        internal StoreController(IStoreListener listener, ProductCollection products)
        {
            this.listener = listener;
            productCollection = products;
        }

        public ProductCollection products
        {
            get { return productCollection; }
        }

        public void InitiatePurchase(string productId)
        {
            Product product = productCollection.WithID(productId);
            if (product == null)
            {
                product = new Product(new ProductDefinition(productId), "", false);
            }
            StoreStandIn.Log("Purchase " + productId + (product.availableToPurchase ? " " + product.metadata.localizedPriceString : ""));
            if (purchasing)
            {
                Fail(product, PurchaseFailureReason.ExistingPurchasePending);
                return;
            }
            if (!product.availableToPurchase)
            {
                Fail(product, PurchaseFailureReason.ProductUnavailable);
                return;
            }
            purchasing = true;
            LaterFrame.Run(() =>
            {
                purchasing = false;
                if (StoreStandIn.AnswerPaid)
                {
                    StoreStandIn.Log("Purchase " + productId + " paid");
                    listener.ProcessPurchase(product);
                }
                else
                {
                    StoreStandIn.Log("Purchase " + productId + " unpaid: " + PurchaseFailureReason.PaymentDeclined);
                    listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                }
            });
        }

        private void Fail(Product product, PurchaseFailureReason reason)
        {
            LaterFrame.Run(() =>
            {
                StoreStandIn.Log("Purchase " + product.definition.id + " failed: " + reason);
                listener.OnPurchaseFailed(product, reason);
            });
        }
    }
}
