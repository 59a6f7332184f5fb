namespace Landano.AppLovin.Configurations
{
	/// <summary>
	/// AppLovin's ad settings, read from the "AppLovin" configuration file.
	/// </summary>
	public class AppLovinConfiguration : Advertisements.AdConfig
	{
		private const string CONFIG_FILENAME = "AppLovin";

		protected override string Key { get { return CONFIG_FILENAME; } }
	}
}
