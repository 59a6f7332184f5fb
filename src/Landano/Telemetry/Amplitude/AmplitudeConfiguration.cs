using System.Collections;
using System.Collections.Generic;
using TelraTia.Configurations;
using TelraTia.JsonUtilities;

namespace Landano.Telemetry.Amplitude
{
    /// <summary>
    /// Amplitude's settings (Configs/Amplitude, updatable remotely): whether the SDK starts and
    /// with which key and options, and which events and purchases its telemetry service passes on.
    /// Every value falls back to its Defaults entry when its key is absent.
    /// </summary>
    public class AmplitudeConfiguration : SwrveDynamicConfiguration
    {
        #region Fields

        private readonly HashSet<string> m_TelemetryWhitelist = new HashSet<string>();
        private readonly HashSet<string> m_TelemetryBlacklist = new HashSet<string>();

        #endregion

        #region Properties

        public bool Enabled { get; private set; }
        public string ApiKey { get; private set; }
        public string InternalDevApiKey { get; private set; }
        public bool TelemetryEnabled { get; private set; }
        public bool PurchaseTrackingEnabled { get; private set; }
        public bool DebugLogging { get; private set; }
        public bool TrackSessionEvents { get; private set; }
        public Hashtable TrackingOptions { get; private set; } = new Hashtable();

        /// <summary>
        /// The live sets, cleared and refilled on each load; empty sets let every event through.
        /// </summary>
        public HashSet<string> TelemetryWhitelist => m_TelemetryWhitelist;
        public HashSet<string> TelemetryBlacklist => m_TelemetryBlacklist;

        protected override string Key { get { return "Amplitude"; } }

        #endregion

        #region DynamicConfiguration methods

        protected override void LoadFromJsonFile(JSONFile jsonFile)
        {
            if (jsonFile != null)
            {
                Enabled = jsonFile.GetBoolValue(Keys.ENABLED, Defaults.ENABLED);
                ApiKey = jsonFile.GetStringValue(Keys.API_KEY, Defaults.API_KEY);
                InternalDevApiKey = jsonFile.GetStringValue(Keys.INTERNAL_DEV_API_KEY, Defaults.INTERNAL_DEV_API_KEY);
                TelemetryEnabled = jsonFile.GetBoolValue(Keys.TELEMETRY_ENABLED, Defaults.TELEMETRY_ENABLED);
                PurchaseTrackingEnabled = jsonFile.GetBoolValue(Keys.PURCHASE_TRACKING_ENABLED, Defaults.PURCHASE_TRACKING_ENABLED);
                DebugLogging = jsonFile.GetBoolValue(Keys.DEBUG_LOGGING, Defaults.DEBUG_LOGGING);
                TrackSessionEvents = jsonFile.GetBoolValue(Keys.TRACK_SESSION_EVENTS, Defaults.TRACK_SESSION_EVENTS);
                TrackingOptions = jsonFile.GetObjectValue(Keys.TRACKING_OPTIONS) as Hashtable ?? new Hashtable();

                SetEventNames(m_TelemetryWhitelist, jsonFile.GetObjectValue(Keys.TELEMETRY_WHITELIST) as ArrayList);
                SetEventNames(m_TelemetryBlacklist, jsonFile.GetObjectValue(Keys.TELEMETRY_BLACKLIST) as ArrayList);
            }
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Replaces the set with the trimmed, non-empty names (a remote "A, B" arrives split at
        /// the commas).
        /// </summary>
        private static void SetEventNames(HashSet<string> eventNames, ArrayList names)
        {
            eventNames.Clear();
            if (names != null)
            {
                foreach (object name in names)
                {
                    string eventName = name as string;
                    if (!string.IsNullOrWhiteSpace(eventName))
                    {
                        eventNames.Add(eventName.Trim());
                    }
                }
            }
        }

        #endregion

        /// <summary>
        /// Fallbacks used when the configuration omits a key: without a file Amplitude stays off.
        /// </summary>
        public static class Defaults
        {
            public const bool ENABLED = false;
            public const string API_KEY = "";
            public const string INTERNAL_DEV_API_KEY = "";
            public const bool TELEMETRY_ENABLED = true;
            public const bool PURCHASE_TRACKING_ENABLED = true;
            public const bool DEBUG_LOGGING = false;
            public const bool TRACK_SESSION_EVENTS = true;
        }

        /// <summary>
        /// Field names in the configuration's JSON.
        /// </summary>
        public static class Keys
        {
            public const string ENABLED = "Enabled";
            public const string API_KEY = "ApiKey";
            public const string INTERNAL_DEV_API_KEY = "InternalDevApiKey";
            public const string TELEMETRY_ENABLED = "TelemetryEnabled";
            public const string PURCHASE_TRACKING_ENABLED = "PurchaseTrackingEnabled";
            public const string DEBUG_LOGGING = "DebugLogging";
            public const string TRACK_SESSION_EVENTS = "TrackSessionEvents";
            public const string TRACKING_OPTIONS = "TrackingOptions";
            public const string TELEMETRY_WHITELIST = "TelemetryWhitelist";
            public const string TELEMETRY_BLACKLIST = "TelemetryBlacklist";
        }
    }
}
