/*
 * Holds a serializable snapshot of a product's store metadata: currency code, localized
 * description, title, price string and decimal price. An instance can be built only from a library
 * ProductMetadata. Implicit conversions go both ways and copy the five values one field at a time.
 * A null input on either side converts to null. The properties only read the stored fields, and
 * ToString lists them for logging.
 */
using System;
using System.Text;
using UnityEngine;
using UnityEngine.Purchasing;

namespace TelraTia.UnityIAP.Products
{
    [Serializable]
    public class StoreProductMetadata 
    {
        /// <summary>
        /// With a null argument nothing is copied, so the instance keeps its initializers: empty
        /// strings and a price of 0.01.
        /// </summary>
        public StoreProductMetadata(ProductMetadata metadata) 
        {
            if ((object)metadata != null) 
            {
                this.m_CurrencyCode = metadata.isoCurrencyCode;
                this.m_Description = metadata.localizedDescription;
                this.m_Price = metadata.localizedPrice;
                this.m_PriceString = metadata.localizedPriceString;
                this.m_Title = metadata.localizedTitle;
            }
        }
        
        public static implicit operator ProductMetadata(StoreProductMetadata input) 
        {
            ProductMetadata output = null;

            if (input != null) 
            {
                // The arguments are positional and four of them are strings, so their order (price
                // string, title, description, currency code, price) must match the library
                // constructor; a swap would still compile.
                output = new ProductMetadata
                (
                    input.PriceString, 
                    input.Title,
                    input.Description,
                    input.CurrencyCode,
                    input.Price
                );
            }

            return output;
        }

        public static implicit operator StoreProductMetadata(ProductMetadata input) 
        {
            StoreProductMetadata output = null;

            if ((object)input != null) 
            {
                // Each conversion builds a new object, so edits to the result leave the source
                // unchanged.
                output = new StoreProductMetadata(input);
            }

            return output;
        }

        [Tooltip("Product currency in ISO 4217 format; e.g. GBP or USD.")]
        [SerializeField]
        private string m_CurrencyCode = string.Empty;
        public string CurrencyCode 
        { 
            get { return this.m_CurrencyCode; } 
        }

        [SerializeField]
        [Tooltip("Localized product description as retrieved from the store subsystem; e.g. Apple or Google.")]
        private string m_Description = string.Empty;
        public string Description 
        { 
            get { return this.m_Description; } 
        }

        [Tooltip("Decimal product price denominated in the currency indicated by isoCurrencySymbol.")]
        [SerializeField]
        private decimal m_Price = 0.01m;
        public decimal Price 
        { 
            get { return this.m_Price; } 
        }

        [Tooltip("Localized price string.")]
        [SerializeField]
        private string m_PriceString = string.Empty;

        public string PriceString 
        { 
            get { return this.m_PriceString; } 
        }

        [SerializeField]
        [Tooltip("Localized product title as retrieved from the store subsystem; e.g. Apple or Google.")]
        private string m_Title = string.Empty;
        public string Title 
        { 
            get { return this.m_Title; } 
        }


        public override string ToString() 
        {
            var sb = new StringBuilder();

            Type type = this.GetType();
            sb.AppendFormat("{0} ", type.Name);

            sb.Append("(");
            
            sb.AppendFormat("CurrencyCode=\"{0}\", ", this.CurrencyCode);
            sb.AppendFormat("Description=\"{0}\", ", this.Description);
            // AppendFormat without a format provider uses the current culture, so 0.01 prints as
            // 0,01 under a culture whose decimal separator is a comma.
            sb.AppendFormat("Price={0}, ", this.Price);
            sb.AppendFormat("PriceString=\"{0}\", ", this.PriceString);
            sb.AppendFormat("Title=\"{0}\"", this.Title);
            
            sb.Append(")");

            return sb.ToString();
        }

        // Implements the Store Product default property values.
        // These can be used to clear customized fields to default values.
        public static class Defaults
        {
            public const string CURRENCY_CODE = "";
            public const string DESCRIPTION = "";
            /// <summary>
            /// Mirrors the m_Price initializer; keep both in step so that resetting to Defaults
            /// matches a fresh instance.
            /// </summary>
            public const decimal PRICE = 0.01m;
            public const string PRICE_STRING = "";
            public const string TITLE = "";
        }
    }
}
