namespace Landano.MoPub.Configurations
{
	/// <summary>
	/// MoPub's ad settings, read from the "MoPub" configuration file.
	/// </summary>
	public class MoPubConfiguration : Advertisements.AdConfig
	{
		private const string CONFIG_FILENAME = "MoPub";

		protected override string Key { get { return CONFIG_FILENAME; } }
	}
}
