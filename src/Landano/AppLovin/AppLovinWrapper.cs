/*
 * Registers an AppLovin-backed ad wrapper under a module key and starts the AppLovin SDK once its
 * configuration is enabled and has been updated from the server. Showing, preloading and cache
 * checks are forwarded to an AppLovinAdHandler after each base call. The m_IsAdFeaturesIntialized
 * flag keeps Initialize from starting the SDK twice.
 */
namespace Landano.AppLovin
{
	using TelraTia.Configurations;
	using System;
	using System.Linq;
	/// <summary>
	/// Wrapper for managing AppLovin adverts.
	/// </summary>
	public class AppLovinWrapper : Advertisements.AdWrapper
	{
		private const string MODULE_KEY = "APPLOVIN";

		public AppLovinWrapper() { }

#pragma warning disable
        /// <summary>
        /// Load AppLovin wrapper module
        /// </summary>
        public static void Load()
		{
			RegisterService<AppLovinWrapper>(MODULE_KEY);
		}

		/// <summary>
		/// Initializes ad wrapper with data provided.
		/// </summary>
		public override void Initialize()
		{
			base.Initialize();
			// All three conditions must hold; if any fails nothing changes, so a later Initialize
			// call can still start the SDK.
			if (!m_IsAdFeaturesIntialized && m_Configuration.Enabled && m_IsUpdatedFromServer)
			{
				// The SDK key is set only when a non-empty primary id is configured; otherwise
				// InitializeSdk runs without a prior SetSdkKey call.
				if (string.IsNullOrEmpty(m_Configuration.SDKPrimaryID).Equals(false))
				{
					global::AppLovin.SetSdkKey(m_Configuration.SDKPrimaryID);
				}
				global::AppLovin.InitializeSdk();
				m_IsAdFeaturesIntialized = true;
				// Completion is reported straight after InitializeSdk, without waiting for any SDK
				// event.
				SetInitComplete();
			}
		}

		public override bool IsRewardAdLoaded(string adUnit)
		{
			// An empty adUnit is turned into null, so "" and null give the same readiness query.
			if(string.IsNullOrEmpty(adUnit))
				adUnit = null;

			return global::AppLovin.IsIncentInterstitialReady(adUnit);
		}

		protected override DynamicConfiguration GetWrapperConfiguration()
		{
			return DynamicConfiguration.Create<Configurations.AppLovinConfiguration>();
		}

		protected override void HandleAd(IOrderedEnumerable<Advertisements.AdConfig.AdEntry> sortedAds, Action<bool> callback)
		{
			base.HandleAd(sortedAds, callback);
			GetHandlerInstance<AppLovinAdHandler>().ManageAd(sortedAds, callback, m_Configuration.TestModeEnabled);
		}

		protected override void HandlePreLoadRewardVideos(IOrderedEnumerable<Advertisements.AdConfig.AdEntry> sortedAds, Action<bool> callback = null)
		{
			base.HandlePreLoadRewardVideos(sortedAds, callback);
			GetHandlerInstance<AppLovinAdHandler>().ManagePreloadRewardVideo(sortedAds, callback);
		}

		protected override void StartCacheStatusCheck(IOrderedEnumerable<Advertisements.AdConfig.AdEntry> adEntry, Action<bool> callback)
		{
			base.StartCacheStatusCheck(adEntry, callback);
			// The cache status check reuses the reward-video preload path with the same callback.
			GetHandlerInstance<AppLovinAdHandler>().ManagePreloadRewardVideo(adEntry, callback);
		}
	}
#pragma warning restore
}
