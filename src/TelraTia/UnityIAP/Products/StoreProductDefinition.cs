/*
 * Wraps a Unity IAP product definition in a serializable class whose fields Unity can store, with
 * implicit conversions both ways so either form can be passed where the other is expected. Each
 * conversion copies the ID, store-specific ID, type and enabled flag one field at a time. The type
 * enum is cast by its numeric value. A null input converts to null in either direction, and
 * ToString lists all four values for logging.
 */
using System;
using System.Text;
using UnityEngine;
using UnityEngine.Purchasing;

namespace TelraTia.UnityIAP.Products
{
    [Serializable]
    public class StoreProductDefinition
    {
        public StoreProductDefinition() { }
        /// <summary>
        /// The product is enabled only when both IDs are non-empty: id "gems" with storeSpecificId
        /// "" gives IsEnabled false.
        /// </summary>
        public StoreProductDefinition(string id, string storeSpecificId, StoreProduct.eType type)
        {
            this.m_ID = id;
            this.m_IsEnabled = !String.IsNullOrEmpty(id) && !String.IsNullOrEmpty(storeSpecificId);
            this.m_StoreSpecificID = storeSpecificId;
            this.m_Type = type;
        }
        /// <summary>
        /// Starts from the same values as the field initializers and Defaults, so a null definition
        /// still yields an instance holding those defaults.
        /// </summary>
        public StoreProductDefinition(UnityEngine.Purchasing.ProductDefinition definition) 
        {
            this.m_ID = string.Empty;
            this.m_StoreSpecificID = String.Empty;
            this.m_Type = StoreProduct.eType.NonConsumable;
            this.m_IsEnabled = true;

            // Casting to object makes this a plain reference check, so any equality operator the
            // library type defines plays no part.
            if ((object)definition != null)
            {
                this.m_ID = definition.id;
                this.m_IsEnabled = definition.enabled;
                this.m_StoreSpecificID = definition.storeSpecificId;
                // The enum cast maps by underlying number, so each StoreProduct.eType member pairs
                // with the ProductType member that has the same value.
                this.m_Type = (StoreProduct.eType)definition.type;
            }
        }

        public static implicit operator UnityEngine.Purchasing.ProductDefinition(StoreProductDefinition input) 
        {
            ProductDefinition output = null;

            if (input != null) 
            {
                // Builds a new library object from the current property values, so later changes
                // to one object do not reach the other.
                output = new ProductDefinition(input.ID, input.StoreSpecificID, (ProductType)input.Type, input.IsEnabled);
            }
            return output;
        }

        public static implicit operator StoreProductDefinition(UnityEngine.Purchasing.ProductDefinition input) 
        {
            StoreProductDefinition output = null;

            if ((object)input != null) 
            {
                output = new StoreProductDefinition(input);
            }
            return output;
        }
        
        [SerializeField]
        [Tooltip("Unity IAP product ID. Potentially independent of store IDs.")]
        private string m_ID = string.Empty;
        public bool IsEnabled { get { return m_IsEnabled; } }
        public string ID { get { return m_ID; } }

        [SerializeField]
        [Tooltip("The ID this product has on a store.")]
        private string m_StoreSpecificID = string.Empty;
        public string StoreSpecificID { get { return m_StoreSpecificID; } }

        [Tooltip("The product type.")]
        [SerializeField]
        private StoreProduct.eType m_Type = StoreProduct.eType.NonConsumable;
        public StoreProduct.eType Type { get { return m_Type; } }

        [SerializeField]
        [Tooltip("Indicates whether a product should be offered for sale.")]
        private bool m_IsEnabled = true;

        public override string ToString() 
        {
            var sb = new StringBuilder();

            Type type = this.GetType();
            // GetType returns the runtime type, so a subclass prints its own name, e.g.
            // StoreProductDefinition (ID="gems", IsEnabled=True, StoreSpecificID="com.x.gems",
            // Type=NonConsumable).
            sb.AppendFormat("{0} ", type.Name);

            sb.Append("(");
            
            sb.AppendFormat("ID=\"{0}\", ", this.ID);
            sb.AppendFormat("IsEnabled={0}, ", this.IsEnabled);
            sb.AppendFormat("StoreSpecificID=\"{0}\", ", this.StoreSpecificID);
            sb.AppendFormat("Type={0}", this.Type);
            
            sb.Append(")");

            return sb.ToString();
        }

        // Implements the Store Product default property values.
        // These can be used to clear customized fields to default values.
        public static class Defaults
        {
            /// <summary>
            /// These repeat the field initializers above; changing one without the other makes a
            /// reset to Defaults differ from a fresh instance.
            /// </summary>
            public const StoreProduct.eType TYPE = StoreProduct.eType.NonConsumable;
            public const bool IS_ENABLED = true;
            public const string ID = "";
            public const string STORE_SPECIFIC_ID = "";
        }
    }
}
