namespace Landano.AppLovin
{
	/// <summary>
	/// Shows and preloads AppLovin ads: reward locations as incentivized interstitials, the others
	/// as interstitials. A location's id is its zone; an empty id is the default zone.
	/// </summary>
	public class AppLovinAdHandler : Advertisements.AdHandler
	{
		protected override bool IsAdReady(string id, bool reward)
		{
			return reward ? global::AppLovin.IsIncentInterstitialReady(Zone(id)) : global::AppLovin.HasPreloadedInterstitial(Zone(id));
		}

		protected override void LoadAd(string id, bool reward)
		{
			if (reward)
				global::AppLovin.LoadIncentInterstitial(Zone(id));
			else
				global::AppLovin.PreloadInterstitial(Zone(id));
		}

		protected override void ShowAd(string id, bool reward)
		{
			if (reward)
				global::AppLovin.ShowRewardedInterstitial(Zone(id));
			else
				global::AppLovin.ShowInterstitial(Zone(id));
		}

		/// <summary>
		/// Empty ids reach the SDK as null, as in AppLovinWrapper.IsRewardAdLoaded.
		/// </summary>
		private static string Zone(string id)
		{
			return string.IsNullOrEmpty(id) ? null : id;
		}
	}
}
