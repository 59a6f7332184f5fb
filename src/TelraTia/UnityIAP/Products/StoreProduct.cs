using TelraTia.UnityIAP.Localization;
using UnityEngine.Purchasing;

namespace TelraTia.UnityIAP.Products
{
    /// <summary>
    /// A product of the store: its definition, the billing service's metadata for it, its price in
    /// the catalog's reference currency and whether the player holds a receipt for it.
    /// </summary>
    public class StoreProduct
    {
        #region Types

        /// <summary>
        /// Matches Unity IAP's ProductType value for value; StoreProductDefinition casts between
        /// them.
        /// </summary>
        public enum eType
        {
            Consumable,
            NonConsumable,
            Subscription
        }

        #endregion

        #region Fields

        private readonly Product m_Product;
        private readonly StoreProductDefinition m_Definition;
        private readonly StoreProductMetadata m_Metadata;
        private readonly StoreLocale m_Locale;
        private readonly double m_StandardizedPrice;

        #endregion

        public StoreProduct(Product product, double standardizedPrice)
        {
            m_Product = product;
            m_Definition = product.definition;
            m_Metadata = product.metadata;
            m_Locale = new StoreLocale(m_Metadata.CurrencyCode);
            m_StandardizedPrice = standardizedPrice;
        }

        #region Properties

        public string ID
        {
            get { return m_Definition.ID; }
        }

        public string StoreSpecificID
        {
            get { return m_Definition.StoreSpecificID; }
        }

        public StoreProductMetadata Metadata
        {
            get { return m_Metadata; }
        }

        /// <summary>
        /// The local price, in the currency of Locale.
        /// </summary>
        public decimal Price
        {
            get { return m_Metadata.Price; }
        }

        /// <summary>
        /// The price in the catalog's reference currency, so amounts spent in different currencies
        /// add up.
        /// </summary>
        public double StandardizedPrice
        {
            get { return m_StandardizedPrice; }
        }

        /// <summary>
        /// The locale the product is sold in, from its metadata's currency.
        /// </summary>
        public StoreLocale Locale
        {
            get { return m_Locale; }
        }

        /// <summary>
        /// Read from the billing service on each call, so it turns true once a purchase goes
        /// through.
        /// </summary>
        public bool HasReceipt
        {
            get { return m_Product.hasReceipt; }
        }

        #endregion
    }
}
