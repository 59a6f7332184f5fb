using TelraTia.UnityIAP.Products;
using UnityEngine;

namespace TelraTia.Telemetry
{
    /// <summary>
    /// Utility to translate in-app purchase ID's.
    /// These are sometimes store specific ids and therefore
    /// are not human readable.
    /// </summary>
    public static class TelemetryUtils
    {
        /// <summary>
        /// Translates a store specific product ID to it's human readable product name.
        /// </summary>
        /// <param name="storeSpecificId">The store specific product ID.</param>
        /// <returns>The product name, or an empty string if the product is unknown.</returns>
        public static string ProductNameFromID(string storeSpecificId)
        {
            string productName = string.Empty;

            // Looks the product up by its store-specific ID and reports its ID property as the
            // readable name; unknown IDs leave the result empty rather than null.
            StoreProduct product = SingletonComponent<TelraTia.UnityIAP.Store>.Instance.GetProduct(storeSpecificId);
            if (product != null)
                productName = product.ID;

            // Callers get an empty string, never null, when no product matches.
            return productName;
        }
    }
}
