// Stand-in for Unity Purchasing (UnityEngine.Purchasing): a billing stand-in with no store behind
// it. It answers unpaid: the products the game asks for are known, with empty store metadata and no
// receipts. Only a test's own call to UnityPurchasing.CompletePurchase makes a purchase succeed.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing
{
    public enum ProductType
    {
        Consumable,
        NonConsumable,
        Subscription
    }

    public enum InitializationFailureReason
    {
        PurchasingUnavailable,
        NoProductsAvailable,
        AppNotKnown
    }

    public enum PurchaseProcessingResult
    {
        Complete,
        Pending
    }

    public class ProductDefinition
    {
        public ProductDefinition(string id, string storeSpecificId, ProductType type, bool enabled)
        {
            this.id = id;
            this.storeSpecificId = storeSpecificId;
            this.type = type;
            this.enabled = enabled;
        }

        public string id { get; }

        public string storeSpecificId { get; }

        public ProductType type { get; }

        public bool enabled { get; }
    }

    public class ProductMetadata
    {
        public ProductMetadata(string priceString, string title, string description, string currencyCode, decimal localizedPrice)
        {
            localizedPriceString = priceString;
            localizedTitle = title;
            localizedDescription = description;
            isoCurrencyCode = currencyCode;
            this.localizedPrice = localizedPrice;
        }

        public string localizedPriceString { get; }

        public string localizedTitle { get; }

        public string localizedDescription { get; }

        public string isoCurrencyCode { get; }

        public decimal localizedPrice { get; }
    }

    public class Product
    {
        internal Product(ProductDefinition definition)
        {
            this.definition = definition;
            // Store metadata here is always empty strings and a price of 0, whereas Unity fills it
            // in from the store once initialization succeeds.
            metadata = new ProductMetadata("", "", "", "", 0m);
        }

        public ProductDefinition definition { get; }

        public ProductMetadata metadata { get; }

        public bool hasReceipt => receipt != null;

        public string receipt { get; internal set; }
    }

    public class ProductCollection
    {
        internal ProductCollection(IEnumerable<Product> products)
        {
            all = products.ToArray();
        }

        public Product[] all { get; }

        public Product WithID(string id) => all.FirstOrDefault(p => p.definition.id == id);
    }

    public class PurchaseEventArgs
    {
        internal PurchaseEventArgs(Product product)
        {
            purchasedProduct = product;
        }

        public Product purchasedProduct { get; }
    }

    public interface IStoreController
    {
        /// <summary>
        /// Only the product list is declared here; Unity's controller also starts purchases through
        /// InitiatePurchase, which this stub leaves to a test's call to CompletePurchase.
        /// </summary>
        ProductCollection products { get; }
    }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller);

        void OnInitializeFailed(InitializationFailureReason error);

        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> m_Products = new List<ProductDefinition>();

        public static ConfigurationBuilder Instance() => new ConfigurationBuilder();

        public ConfigurationBuilder AddProducts(IEnumerable<ProductDefinition> products)
        {
            m_Products.AddRange(products);
            return this;
        }
    }

    public static class UnityPurchasing
    {
        private static readonly HashSet<string> s_Purchased = new HashSet<string>();
        private static IStoreListener s_Listener;
        private static Controller s_Controller;

        /// Answers at once: the enabled products, with receipts only for CompletePurchase's products;
        /// no enabled product fails with NoProductsAvailable.
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            var products = builder.m_Products.Where(d => d.enabled).Select(d => new Product(d)).ToList();
            if (products.Count == 0)
            {
                listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
                return;
            }
            foreach (Product product in products.Where(p => s_Purchased.Contains(p.definition.id)))
            {
                product.receipt = Receipt(product);
            }
            s_Listener = listener;
            s_Controller = new Controller(new ProductCollection(products));
            // The listener hears back before Initialize returns, whereas Unity answers later, once
            // the store has replied.
            listener.OnInitialized(s_Controller);
        }

        /// Stand-in only: the purchase of the product succeeds, as if the player had paid: it gets a
        /// receipt and an initialized listener processes it. False when no initialized store knows it.
        public static bool CompletePurchase(string productId)
        {
            Product product = s_Controller == null ? null : s_Controller.products.WithID(productId);
            if (product == null)
            {
                return false;
            }
            s_Purchased.Add(productId);
            product.receipt = Receipt(product);
            // The listener's PurchaseProcessingResult is ignored here; in Unity, Pending leaves
            // the purchase open until ConfirmPendingPurchase is called.
            s_Listener.ProcessPurchase(new PurchaseEventArgs(product));
            return true;
        }

        internal static void Reset()
        {
            s_Purchased.Clear();
            s_Listener = null;
            s_Controller = null;
        }

        private static string Receipt(Product product) => "{\"Store\":\"StandIn\",\"Payload\":\"" + product.definition.id + "\"}";

        private class Controller : IStoreController
        {
            public Controller(ProductCollection products)
            {
                this.products = products;
            }

            public ProductCollection products { get; }
        }
    }
}
