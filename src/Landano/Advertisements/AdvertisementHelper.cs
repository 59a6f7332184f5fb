using System.Linq;
using Landano.Advertisements.Services;
using TelraTia.UnityDependencyInjection;
using UnityEngine;

namespace Landano.Advertisements
{
    /// <summary>
    /// Starts the game's ad services: loads each ad SDK's wrapper, which registers it as a named
    /// service, then initializes the registered services in priority order.
    /// </summary>
    public static class AdvertisementHelper
    {
        #region Fields

        private static bool m_Initialized = false;

        #endregion

        #region Properties

        /// <summary>
        /// True once Initialize ran; it stays true for the rest of the process.
        /// </summary>
        public static bool Initialized
        {
            get { return m_Initialized; }
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Registers and initializes the ad services, once; runs synchronously. A service whose
        /// SDK is disabled or not yet ready stays registered and starts on a later configuration
        /// update.
        /// </summary>
        public static void Initialize()
        {
            if (m_Initialized)
            {
                return;
            }

            AppLovin.AppLovinWrapper.Load();
            MoPub.MoPubWrapper.Load();

            // OrderBy is stable, so services of equal priority keep their registration order.
            foreach (AdService service in DependencyContainer.ResolveAll<AdService>().OrderBy(s => s.Priority))
            {
                service.Advertisement.Initialize();
                Debug.Log("AdvertisementHelper: " + service.ServiceName + (service.Advertisement.IsInitComplete ? " ready" : " not started"));
            }

            m_Initialized = true;
        }

        /// <summary>
        /// Shows a reward ad through the first started ad service, by priority, that has one
        /// loaded, else through the first started one, which loads them for later; the callback
        /// tells whether one was shown (false when no service is started).
        /// </summary>
        public static void ShowRewardAd(System.Action<bool> callback)
        {
            var services = DependencyContainer.ResolveAll<AdService>().OrderBy(s => s.Priority).Where(s => s.Advertisement.IsInitComplete).ToList();
            AdService service = services.FirstOrDefault(s => s.Advertisement.HasRewardAdLoaded()) ?? services.FirstOrDefault();
            if (service != null)
            {
                service.Advertisement.ShowRewardAd(callback);
            }
            else
            {
                callback(false);
            }
        }

        #endregion
    }
}
