/*
 * Contract for an in-app store service that is itself a Unity IAP store listener, so it can
 * receive the store's callbacks directly. Methods such as Purchase and RestorePurchases return
 * void, so their outcomes are reported through the events, and failures carry a failure-reason
 * value.
 */
using TelraTia.UnityIAP.Products;
using System;
using System.Collections.Generic;
using UnityEngine.Purchasing;

namespace TelraTia.UnityIAP.Services
{
    public interface IStoreService : IStoreListener
    {
        event Action InitializationSucceeded;
        event Action ProductRetrievalSucceeded;
        event Action PendingPurchasesConfirmed;
        event Action PurchaseRestoreFailed;
        event Action PurchaseRestoreSucceeded;
        /// <summary>
        /// Initialization and product retrieval failures share one reason type.
        /// </summary>
        event Action<eInitializationFailureReason> InitializationFailed;
        event Action<eInitializationFailureReason> ProductRetrievalFailed;
        event Action<StoreProduct, ePurchaseFailureReason> PurchaseFailed;
        event Action<StoreProduct> PurchasePending;
        event Action<StoreProduct> PurchaseSucceeded;
        event Action<StoreProduct> PurchaseTransactionEnded;
        event Action<StoreProduct> PurchaseTransactionStarted;
        event Action<StoreProduct> PurchaseValidationCompleted;
        event Action<StoreProduct> PurchasePendingValidationSucceeded;
        event Action ProductsUpdated;

        /// <summary>
        /// Tells callers whether there are purchases for ConfirmPendingPurchases to confirm.
        /// </summary>
        bool HasPendingPurchases { get; }
        IList<StoreProduct> Products { get; }
        void ConfirmPendingPurchases();
        StoreProduct GetStoreProduct(string id);
        void Initialize();
        void OpenSubscriptionManagement();
        void Purchase(StoreProduct product);
        void RestorePurchases();
        void UpdateInventory();
        void FetchAdditionalProducts();
    }
}
