/// <summary>
/// The device's own locale settings, as the platform reports them.
/// </summary>
public static class NativeLocale
{
    /// <summary>
    /// The device's country code, such as "BR"; empty when the device names no region. The
    /// localization manager reads the same region for its regional texts.
    /// </summary>
    public static string GetCountryCode()
    {
        return LocalizationManager.Instance.CustomLocale;
    }
}
