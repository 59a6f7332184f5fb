namespace TelraTia.Configurations.Filtering
{
    /// <summary>
    /// A dynamic configuration whose values the remote service may replace.
    /// </summary>
    public abstract class FilterableConfiguration : DynamicConfiguration
    {
    }
}
