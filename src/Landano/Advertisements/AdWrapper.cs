using System;
using System.Linq;
using Landano.Advertisements.Services;
using TelraTia.Configurations;
using TelraTia.UnityDependencyInjection;
using UnityEngine;

namespace Landano.Advertisements
{
    /// <summary>
    /// Base of the wrappers around one ad SDK each. A wrapper registers itself as a named ad
    /// service, reads its SDK's configuration and starts the SDK once the configuration is enabled
    /// and updated from the server; the SDK's handler component then shows and preloads the ads.
    /// </summary>
    public abstract class AdWrapper
    {
        #region Fields

        /// <summary>
        /// The wrapped SDK's configuration; null until Initialize.
        /// </summary>
        protected AdConfig m_Configuration;

        /// <summary>
        /// True once the configuration's server response arrived.
        /// </summary>
        protected bool m_IsUpdatedFromServer;

        /// <summary>
        /// True once the wrapper started its SDK; set by the subclass.
        /// </summary>
        protected bool m_IsAdFeaturesIntialized;

        private bool m_IsInitComplete;

        #endregion

        #region Properties

        /// <summary>
        /// True once the SDK reported it is ready (SetInitComplete).
        /// </summary>
        public bool IsInitComplete
        {
            get { return m_IsInitComplete; }
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Creates and loads the configuration on the first call. A subclass then starts its SDK
        /// when the configuration allows; each later server response calls this again, so an SDK
        /// enabled remotely starts then.
        /// </summary>
        public virtual void Initialize()
        {
            if (m_Configuration == null)
            {
                // Create loads the configuration, and every load ends with the server's response,
                // so the values are the server's once it returns.
                m_Configuration = (AdConfig)GetWrapperConfiguration();
                m_IsUpdatedFromServer = true;
                m_Configuration.ServerResponseReceived += OnServerResponseReceived;
            }
        }

        /// <summary>
        /// Whether a reward ad of the ad unit is loaded and can be shown.
        /// </summary>
        public abstract bool IsRewardAdLoaded(string adUnit);

        /// <summary>
        /// Whether a reward ad of one of the configured reward locations is loaded.
        /// </summary>
        public bool HasRewardAdLoaded()
        {
            return m_Configuration.Locations.Any(e => e.AdType() == AdConfig.AdType.Reward && IsRewardAdLoaded(e.Id));
        }

        /// <summary>
        /// Shows a reward ad of the configured reward locations, highest priority first; the
        /// callback tells whether one was shown.
        /// </summary>
        public void ShowRewardAd(Action<bool> callback)
        {
            HandleAd(m_Configuration.Locations.Where(e => e.AdType() == AdConfig.AdType.Reward).OrderBy(e => e.Priority), callback);
        }

        #endregion

        #region Protected methods

        /// <summary>
        /// Registers a new wrapper of type T as the ad service of the name; registering the name
        /// again replaces the earlier wrapper.
        /// </summary>
        protected static void RegisterService<T>(string serviceName) where T : AdWrapper, new()
        {
            DependencyContainer.Register(serviceName, new AdService(serviceName, new T()));
        }

        /// <summary>
        /// Creates and loads the wrapped SDK's configuration, an AdConfig.
        /// </summary>
        protected abstract DynamicConfiguration GetWrapperConfiguration();

        /// <summary>
        /// Reports the SDK ready, then preloads the reward videos of the configured locations.
        /// </summary>
        protected void SetInitComplete()
        {
            m_IsInitComplete = true;
            Debug.Log(GetType().Name + ": SDK ready");

            HandlePreLoadRewardVideos(m_Configuration.Locations
                .Where(e => e.AdType() == AdConfig.AdType.Reward)
                .OrderBy(e => e.Priority));
        }

        /// <summary>
        /// The handler component of type T, created on its own GameObject, kept across scenes,
        /// when there is none yet.
        /// </summary>
        protected T GetHandlerInstance<T>() where T : AdHandler
        {
            T handler = UnityEngine.Object.FindObjectOfType<T>();
            if (handler == null)
            {
                GameObject go = new GameObject(typeof(T).Name);
                UnityEngine.Object.DontDestroyOnLoad(go);
                handler = go.AddComponent<T>();
            }
            return handler;
        }

        /// <summary>
        /// Called before the subclass hands the ads, highest priority first, to its SDK's handler to
        /// show one. Does nothing here.
        /// </summary>
        protected virtual void HandleAd(IOrderedEnumerable<AdConfig.AdEntry> sortedAds, Action<bool> callback)
        {
        }

        /// <summary>
        /// Called before the subclass hands the reward video locations to its SDK's handler to
        /// preload them. Does nothing here.
        /// </summary>
        protected virtual void HandlePreLoadRewardVideos(IOrderedEnumerable<AdConfig.AdEntry> sortedAds, Action<bool> callback = null)
        {
        }

        /// <summary>
        /// Called before the subclass asks its SDK's handler whether the ads are cached. Does
        /// nothing here.
        /// </summary>
        protected virtual void StartCacheStatusCheck(IOrderedEnumerable<AdConfig.AdEntry> adEntry, Action<bool> callback)
        {
        }

        #endregion

        #region Private methods

        private void OnServerResponseReceived(DynamicConfiguration configuration)
        {
            m_IsUpdatedFromServer = true;
            Initialize();
        }

        #endregion
    }
}
