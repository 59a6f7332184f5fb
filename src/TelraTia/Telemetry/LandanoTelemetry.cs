using System.Collections.Generic;
using TelraTia.Configurations;
using TelraTia.Telemetry.Services;

namespace TelraTia.Telemetry
{
    /// <summary>
    /// The game's telemetry entry point: an event that the wrapper's whitelist lets through goes
    /// to every telemetry service that takes it, and to Flurry while the configuration enables it.
    /// </summary>
    public static class LandanoTelemetry
    {
        #region Constants

        private const string DEBUG_TAG = "LANDANO_TELEMETRY";

        #endregion

        #region Fields

        private static LandanoTelemetryWrapperConfiguration m_Configuration;

        #endregion

        #region Properties

        /// <summary>
        /// The wrapper's configuration (Configs/Telemetry), loaded on first use and again once the
        /// loaded one is destroyed.
        /// </summary>
        public static LandanoTelemetryWrapperConfiguration Configuration
        {
            get
            {
                if (m_Configuration == null)
                {
                    m_Configuration = DynamicConfiguration.Create<LandanoTelemetryWrapperConfiguration>();
                }
                return m_Configuration;
            }
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Logs an event. ignoreWhitelist lets through events that the whitelist can't name ahead
        /// (the install event, names built from an item id); each service still applies its own
        /// lists.
        /// </summary>
        public static void LogEvent(string eventName, Dictionary<string, string> parameters = null, bool ignoreWhitelist = false)
        {
            if (string.IsNullOrEmpty(eventName))
            {
                return;
            }

            LandanoTelemetryWrapperConfiguration configuration = Configuration;
            if (!ignoreWhitelist && !IsWhitelisted(configuration, eventName))
            {
                if (configuration.IsServiceLoggingEnabled)
                {
                    Debug.Log(DEBUG_TAG, eventName + " is held back: not whitelisted");
                }
                return;
            }

            foreach (TelemetryService service in TelemetryServiceManager.ListOfServices)
            {
                if (service.IsEnabled && service.CanLogEvent(eventName))
                {
                    service.LogEvent(eventName, parameters);
                    if (configuration.IsServiceLoggingEnabled)
                    {
                        Debug.Log(DEBUG_TAG, eventName + " sent to " + service.Name);
                    }
                }
            }

            if (configuration.IsFlurryEnabled && !FlurryTracking.IsInstanceNull && FlurryTracking.Instance.IsInitialized)
            {
                FlurryTracking.Instance.LogEvent(eventName, parameters);
            }
        }

        #endregion

        #region Private methods

        /// <summary>
        /// An empty whitelist lets every event through, as the services' own whitelists do.
        /// </summary>
        private static bool IsWhitelisted(LandanoTelemetryWrapperConfiguration configuration, string eventName)
        {
            HashSet<string> whitelist = configuration.EventsWhitelist;
            return !configuration.IsWhitelistEnabled || whitelist.Count == 0 || whitelist.Contains(eventName);
        }

        #endregion
    }
}
