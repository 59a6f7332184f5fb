namespace TelraTia.UnityIAP
{
    /// <summary>
    /// Why the store could not initialize; matches Unity IAP's InitializationFailureReason value
    /// for value, so one casts to the other.
    /// </summary>
    public enum eInitializationFailureReason
    {
        PurchasingUnavailable,
        NoProductsAvailable,
        AppNotKnown
    }
}
