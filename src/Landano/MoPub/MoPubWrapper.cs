/*
 * Registers a MoPub-backed ad wrapper and starts the MoPub Android SDK with the first non-empty
 * location id. Initialization is reported complete only after the SDK's initialized event fires
 * and plugins have been requested for the configured reward and interstitial ad units. Showing,
 * preloading and cache checks go to a MoPubAdHandler after each base call. The
 * m_IsAdFeaturesIntialized flag guards against starting twice and is reset when no usable id
 * exists.
 */
namespace Landano.MoPub
{
	using TelraTia.Configurations;
	using System;
	using System.Collections.Generic;
	using System.Linq;

	/// <summary>
	/// Wrapper for managing MoPub adverts.
	/// </summary>
	public class MoPubWrapper : Advertisements.AdWrapper
	{
		private const string MODULE_KEY = "MOPUB";

		public MoPubWrapper() { }

#pragma warning disable
        /// <summary>
        /// Load MoPub wrapper module
        /// </summary>
        public static void Load()
		{
			RegisterService<MoPubWrapper>(MODULE_KEY);
		}

		/// <summary>
		/// Initializes ad wrapper with data provided.
		/// </summary>
		public override void Initialize()
		{
			base.Initialize();
			if (!m_IsAdFeaturesIntialized && m_Configuration.Enabled && m_IsUpdatedFromServer)
			{
				// The flag is set before the SDK call, so a repeated Initialize while the SDK
				// event is pending does not start it again.
				m_IsAdFeaturesIntialized = true;
				var id = string.Empty;
				// Takes the first non-empty id: locations with ids "", "A", "B" give "A".
				foreach (var ad in m_Configuration.Locations)
				{
					if (string.IsNullOrEmpty(ad.Id).Equals(false))
					{
						id = ad.Id;
						break;
					}
				}

				if (string.IsNullOrEmpty(id).Equals(false))
				{
					// The handler is subscribed before InitializeSdk, so it is already attached if
					// the event is raised during that call.
					MoPubManager.OnSdkInitializedEvent += LoadMoPubPlugins;
					MoPubAndroid.InitializeSdk(id);
				}
				else
				{
					// With no usable id the flag is cleared, so a later Initialize can try again
					// after the configuration changes.
					m_IsAdFeaturesIntialized = false;
				}
			}
		}

		public override bool IsRewardAdLoaded(string adUnit)
		{
			// Unlike the AppLovin wrapper, an empty adUnit is passed through unchanged.
			return MoPubAndroid.HasRewardedVideo(adUnit);
		}

		protected override DynamicConfiguration GetWrapperConfiguration()
		{
			return DynamicConfiguration.Create<Configurations.MoPubConfiguration>();
		}

		protected override void HandleAd(IOrderedEnumerable<Advertisements.AdConfig.AdEntry> sortedAds, Action<bool> callback)
		{
			base.HandleAd(sortedAds, callback);
			GetHandlerInstance<MoPubAdHandler>().ManageAd(sortedAds, callback, m_Configuration.TestModeEnabled);
		}

		protected override void HandlePreLoadRewardVideos(IOrderedEnumerable<Advertisements.AdConfig.AdEntry> sortedAds, Action<bool> callback = null)
		{
			base.HandlePreLoadRewardVideos(sortedAds, callback);
			GetHandlerInstance<MoPubAdHandler>().ManagePreloadRewardVideo(sortedAds, callback);
		}

		protected override void StartCacheStatusCheck(IOrderedEnumerable<Advertisements.AdConfig.AdEntry> adEntry, Action<bool> callback)
		{
			base.StartCacheStatusCheck(adEntry, callback);
			GetHandlerInstance<MoPubAdHandler>().ManagePreloadRewardVideo(adEntry, callback);
		}

		private void LoadMoPubPlugins(string adUnit)
		{
			// The handler unsubscribes itself first, so each subscription runs it only once.
			MoPubManager.OnSdkInitializedEvent -= LoadMoPubPlugins;

			List<string> interstitialAdUnits = new List<string>();
			List<string> rewardAdUnits = new List<string>();
			foreach (var item in m_Configuration.Locations)
			{
				// Empty ids are skipped, as Initialize skips them.
				if(string.IsNullOrEmpty(item.Id).Equals(false))
				{
					// Locations whose AdType is neither Reward nor Interstitial are ignored.
					switch (item.AdType())
					{
						case Advertisements.AdConfig.AdType.Reward:
							// Duplicate ids are collapsed: two reward locations both with id "A"
							// add "A" once.
							if(!rewardAdUnits.Contains(item.Id))
								rewardAdUnits.Add(item.Id);
							break;
						case Advertisements.AdConfig.AdType.Interstitial:
							if (!interstitialAdUnits.Contains(item.Id))
								interstitialAdUnits.Add(item.Id);
							break;
					}
				}
			}

			// Each plugin load is skipped when its list is empty.
			if (rewardAdUnits.Count > 0)
			{
				MoPubAndroid.LoadRewardedVideoPluginsForAdUnits(rewardAdUnits.ToArray());
			}

			if (interstitialAdUnits.Count > 0)
			{
				MoPubAndroid.LoadInterstitialPluginsForAdUnits(interstitialAdUnits.ToArray());
			}

			// Completion is reported even when both lists were empty and no plugins were
			// requested.
			SetInitComplete();
		}
	}
#pragma warning restore
}
