/*
 * Counts a user as paid when the store reports any purchased product.
 */
using UnityEngine;
using TelraTia.UnityIAP;

namespace Landano.Advertisements.Utilities
{
    public static class AdStoreInfo
    {
        public static bool IsPaidUser()
        {
            return StoreUtility.IsAnyProductPurchased();
        }
    }
}
