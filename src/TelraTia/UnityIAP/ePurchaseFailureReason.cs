namespace TelraTia.UnityIAP
{
    /// <summary>
    /// Why a purchase did not go through.
    /// </summary>
    public enum ePurchaseFailureReason
    {
        PurchasingUnavailable,
        ExistingPurchasePending,
        ProductUnavailable,
        SignatureInvalid,
        UserCancelled,
        PaymentDeclined,
        DuplicateTransaction,
        Unknown
    }
}
