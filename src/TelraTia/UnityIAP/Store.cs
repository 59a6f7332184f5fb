using System;
using System.Collections.Generic;
using System.Linq;
using TelraTia.UnityIAP.Localization;
using TelraTia.UnityIAP.Products;
using UnityEngine;
using UnityEngine.Purchasing;

namespace TelraTia.UnityIAP
{
    /// <summary>
    /// The game's store: on creation it asks the billing service for the products of the catalog
    /// in Resources, then keeps them and reports each purchase that goes through.
    /// </summary>
    public class Store : SingletonComponent<Store>, IStoreListener
    {
        #region Constants

        /// <summary>
        /// The product catalog: a JSON text of product definitions, each with its reference price.
        /// </summary>
        private const string CATALOG_RESOURCE_PATH = "Store/StoreProducts";

        #endregion

        #region Types

        [Serializable]
        private class Catalog
        {
            public List<CatalogEntry> m_Products = new List<CatalogEntry>();
        }

        [Serializable]
        private class CatalogEntry
        {
            public StoreProductDefinition m_Definition = new StoreProductDefinition();
            public double m_StandardizedPrice;
        }

        #endregion

        #region Events

        /// <summary>
        /// Raised for each purchase the billing service processes.
        /// </summary>
        public static event Action<StoreProduct> PurchaseSucceeded;

        #endregion

        #region Fields

        private readonly List<StoreProduct> m_Products = new List<StoreProduct>();
        private Catalog m_Catalog = new Catalog();

        #endregion

        #region Properties

        /// <summary>
        /// The products the billing service knows; empty until it initialized.
        /// </summary>
        public IList<StoreProduct> Products
        {
            get { return m_Products.AsReadOnly(); }
        }

        #endregion

        #region Public methods

        /// <summary>
        /// The product with the ID or store-specific ID; null when the store has none.
        /// </summary>
        public StoreProduct GetProduct(string id)
        {
            return m_Products.Find(product => product.ID == id || product.StoreSpecificID == id);
        }

        #endregion

        #region SingletonComponent overrides

        protected override void Initialize()
        {
            TextAsset catalog = Resources.Load<TextAsset>(CATALOG_RESOURCE_PATH);
            if (catalog != null)
            {
                m_Catalog = JsonUtility.FromJson<Catalog>(catalog.text) ?? m_Catalog;
            }

            ConfigurationBuilder builder = ConfigurationBuilder.Instance();
            builder.AddProducts(m_Catalog.m_Products.Select(entry => (ProductDefinition)entry.m_Definition));
            UnityPurchasing.Initialize(this, builder);
        }

        #endregion

        #region IStoreListener

        public void OnInitialized(IStoreController controller)
        {
            m_Products.Clear();
            foreach (Product product in controller.products.all)
            {
                CatalogEntry entry = m_Catalog.m_Products.Find(e => e.m_Definition.ID == product.definition.id);
                m_Products.Add(new StoreProduct(product, entry != null ? entry.m_StandardizedPrice : 0.0));
            }

            // The store sells in one currency, so its first product tells the locale.
            if (m_Products.Count > 0)
            {
                StoreLocalization.Locale = m_Products[0].Locale;
            }
        }

        /// <summary>
        /// Leaves the store without products, so nothing counts as purchased.
        /// </summary>
        public void OnInitializeFailed(InitializationFailureReason error)
        {
            Debug.LogWarning("Store: initialization failed: " + (eInitializationFailureReason)error);
        }

        public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
        {
            StoreProduct product = GetProduct(e.purchasedProduct.definition.id);
            if (product != null && PurchaseSucceeded != null)
            {
                PurchaseSucceeded(product);
            }
            return PurchaseProcessingResult.Complete;
        }

        #endregion
    }
}
