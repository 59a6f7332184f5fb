namespace Landano.CrossPromo
{
    /// <summary>
    /// The outcome of a cross-promo image request.
    /// </summary>
    public enum eDownloadResult
    {
        // Not requested, or still downloading
        NONE = 0,
        SUCCESS = 1,
        FAILED = 2
    }
}
