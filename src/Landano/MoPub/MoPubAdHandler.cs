namespace Landano.MoPub
{
	/// <summary>
	/// Shows and preloads MoPub ads: reward locations as rewarded videos, the others as
	/// interstitials. A location's id is its ad unit.
	/// </summary>
	public class MoPubAdHandler : Advertisements.AdHandler
	{
		protected override bool IsAdReady(string id, bool reward)
		{
			return reward ? MoPubAndroid.HasRewardedVideo(id) : MoPubAndroid.IsInterstitialReady(id);
		}

		protected override void LoadAd(string id, bool reward)
		{
			if (reward)
				MoPubAndroid.RequestRewardedVideo(id);
			else
				MoPubAndroid.RequestInterstitialAd(id);
		}

		protected override void ShowAd(string id, bool reward)
		{
			if (reward)
				MoPubAndroid.ShowRewardedVideo(id);
			else
				MoPubAndroid.ShowInterstitialAd(id);
		}
	}
}
