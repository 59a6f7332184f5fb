using System.Linq;
using TelraTia.UnityIAP.Products;

namespace TelraTia.UnityIAP
{
    public static class StoreUtility
    {
        /// <summary>
        /// True when the billing service holds a receipt for any of the store's products; false
        /// while the store has no products.
        /// </summary>
        public static bool IsAnyProductPurchased()
        {
            return Store.Instance.Products.Any(product => product.HasReceipt);
        }
    }
}
