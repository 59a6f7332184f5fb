/*
 * Holds the telemetry settings read from a JSON section: nine switches, two strings and two
 * whitelists of names. LoadFromJsonFile fills every property from the file, passing the matching
 * Defaults constant as each fallback. It then rebuilds both whitelists through SetWhitelist and
 * finally forces IsEventNameCollectionEnabled to false, whatever the file says. Keys holds the
 * JSON field names and Defaults holds the fallback values, paired by constant name. Setters are
 * private, so only a load changes the properties, and the two set properties return the same
 * instances for the object's whole lifetime.
 */
using System.Collections;
using System.Collections.Generic;

using TelraTia.Configurations;
using TelraTia.JsonUtilities;

namespace TelraTia.Telemetry
{
    public class LandanoTelemetryWrapperConfiguration
        : SwrveDynamicConfiguration
    {
        /// <summary>
        /// Created once and only ever cleared and refilled, never replaced, so a reference taken
        /// from EventsWhitelist always sees the contents of the latest load.
        /// </summary>
        private readonly HashSet<string> m_EventsWhitelist = new HashSet<string>();
        private readonly HashSet<string> m_AppsFlyerWhitelistedKeywords = new HashSet<string>();

        public LandanoTelemetryWrapperConfiguration()
            : base()
        {
            
        }

        /// <summary>
        /// Returns the live set, not a copy; a caller that adds or removes entries changes what
        /// this object holds until the next load clears it.
        /// </summary>
        public HashSet<string> EventsWhitelist => m_EventsWhitelist;
        public HashSet<string> AppsFlyerWhitelistedKeywords => m_AppsFlyerWhitelistedKeywords;

        /// <summary>
        /// These properties start as false or null and stay that way until a load runs with a
        /// non-null file; the Defaults values reach them only through that load.
        /// </summary>
        public bool IsConsoleEnabled { get; private set; }
        public bool IsEventNameCollectionEnabled { get; private set; }
        public bool IsSearchAdAttributesEnabled { get; private set; }
        public bool IsFlurryEnabled { get; private set; }
        public bool IsMixpanelEnabled { get; private set; }
        public bool IsServiceDebuggingEnabled { get; private set; }
        public bool IsServiceLoggingEnabled { get; private set; }
        public bool IsWhitelistEnabled { get; private set; }
        public bool IsAppsFlyerWhitelistEnabled { get; private set; }
        public string AppNameLocalizationKey { get; private set; }
        public string EmailRecipient { get; private set; }

        protected override string Key { get { return "Telemetry"; } }

        protected override void LoadFromJsonFile(JSONFile jsonFile)
        {
            // With a null file nothing is touched: every property keeps its current value and both
            // whitelists keep their entries.
            if (jsonFile != null)
            {
                IsConsoleEnabled = jsonFile.GetBoolValue(Keys.ENABLE_CONSOLE, Defaults.ENABLE_CONSOLE);
                IsEventNameCollectionEnabled = jsonFile.GetBoolValue(Keys.ENABLE_EVENT_COLLECTION, Defaults.ENABLE_EVENT_COLLECTION);
                IsFlurryEnabled = jsonFile.GetBoolValue(Keys.ENABLE_FLURRY, Defaults.ENABLE_FLURRY);
                IsMixpanelEnabled = jsonFile.GetBoolValue(Keys.ENABLE_MIXPANEL, Defaults.ENABLE_MIXPANEL);
                IsServiceDebuggingEnabled = jsonFile.GetBoolValue(Keys.ENABLE_SERVICE_DEBUGGING, Defaults.ENABLE_SERVICE_DEBUGGING);
                IsServiceLoggingEnabled = jsonFile.GetBoolValue(Keys.ENABLE_SERVICE_LOGGING, Defaults.ENABLE_SERVICE_LOGGING);
                IsWhitelistEnabled = jsonFile.GetBoolValue(Keys.ENABLE_WHITELIST, Defaults.ENABLE_WHITELIST);
                IsAppsFlyerWhitelistEnabled = jsonFile.GetBoolValue(Keys.ENABLE_APPS_FLYER_WHITELIST, Defaults.ENABLE_APPS_FLYER_WHITELIST);
                IsSearchAdAttributesEnabled = jsonFile.GetBoolValue(Keys.ENABLE_SEARCH_AD_ATTRIBUTES, Defaults.ENABLE_SEARCH_AD_ATTRIBUTES);
                AppNameLocalizationKey = jsonFile.GetStringValue(Keys.APP_NAME_LOCALIZATION_KEY, Defaults.APP_NAME_LOCALIZATION_KEY);
                EmailRecipient = jsonFile.GetStringValue(Keys.EMAIL_RECIPIENT, Defaults.EMAIL_RECIPIENT);

                // The as cast yields null when the stored value is not an ArrayList; SetWhitelist
                // then leaves the set empty instead of keeping the old entries.
                ArrayList eventWhitelist = jsonFile.GetObjectValue(Keys.EVENTS_WHITELIST, Defaults.EVENTS_WHITELIST) as ArrayList;
                SetWhitelist(m_EventsWhitelist, eventWhitelist);

                ArrayList appsFlyerWhitelist = jsonFile.GetObjectValue(Keys.APPS_FLYER_WHITELIST_KEYWORDS, Defaults.APPS_FLYER_WHITELIST_KEYWORDS) as ArrayList;
                SetWhitelist(m_AppsFlyerWhitelistedKeywords, appsFlyerWhitelist);

                // Hard-coded since event names must be sent without
                // any modifications to make sure the data server can
                // receive and parse the events.
                IsEventNameCollectionEnabled = false;
            }
        }

        /// <summary>
        /// Clears first, so a reload replaces the set instead of merging into it. Each element must
        /// be a string, since the foreach casts it. Null and empty elements are skipped, the rest
        /// are trimmed, and the HashSet drops duplicates. For example, [" Boot", "Boot ", "", null]
        /// becomes {"Boot"}. A whitespace-only element passes the emptiness check and is stored as
        /// "".
        /// </summary>
        private void SetWhitelist(HashSet<string> whiteList, ArrayList contentNames)
        {
            whiteList.Clear();

            if (contentNames != null)
            {
                foreach (string content in contentNames)
                {
                    if (!string.IsNullOrEmpty(content))
                     {
                        string contentName = content.Trim();
                        whiteList.Add(contentName);
                    }
                }
            }
        }

        /// <summary>
        /// Fallback values handed to each JSON getter; an ENABLE_ constant true here turns that
        /// switch on whenever the file omits the field.
        /// </summary>
        public static class Defaults
        {
            public const bool ENABLE_CONSOLE = false;
            public const bool ENABLE_EVENT_COLLECTION = false;
            public const bool ENABLE_FLURRY = true;
            public const bool ENABLE_MIXPANEL = false;
            public const bool ENABLE_SERVICE_DEBUGGING = false;
            public const bool ENABLE_SEARCH_AD_ATTRIBUTES = false;
            public const bool ENABLE_SERVICE_LOGGING = false;
            public const bool ENABLE_WHITELIST = true;
            public const string APP_NAME_LOCALIZATION_KEY = "APP_TITLE";
            public const string EMAIL_RECIPIENT = "telemetry_recipient@mail.example";

            public const bool ENABLE_APPS_FLYER_WHITELIST = true;
            /// <summary>
            /// Static and shared by every instance; as fallbacks, they make a missing list field
            /// load as an empty whitelist.
            /// </summary>
            public static readonly ArrayList EVENTS_WHITELIST = new ArrayList();
            public static readonly ArrayList APPS_FLYER_WHITELIST_KEYWORDS = new ArrayList();

        }

        /// <summary>
        /// JSON field names read by LoadFromJsonFile; each constant pairs with the Defaults
        /// constant of the same name, so renaming one side alone breaks the pairing.
        /// </summary>
        public static class Keys
        {
            public const string ENABLE_CONSOLE = "ShowConsoleWindow";
            public const string ENABLE_EVENT_COLLECTION = "EnableEventNameCollection";
            public const string ENABLE_FLURRY = "EnableFlurryService";
            public const string ENABLE_SEARCH_AD_ATTRIBUTES = "EnableSearchAdsAttributes";
            public const string ENABLE_MIXPANEL = "EnableMixpanelService";
            public const string ENABLE_SERVICE_DEBUGGING = "EnableServiceDebug";
            public const string ENABLE_SERVICE_LOGGING = "EnableServiceLogging";
            public const string ENABLE_WHITELIST = "UseTelemetryWhitelist";
            public const string APP_NAME_LOCALIZATION_KEY = "AppTitleLocalizationKey";
            public const string EMAIL_RECIPIENT = "EmailRecipient";

            public const string EVENTS_WHITELIST = "WhitelistedEvents";
            public const string ENABLE_APPS_FLYER_WHITELIST = "UseTelemetryAppsFlyerWhitelist";
            public const string APPS_FLYER_WHITELIST_KEYWORDS = "AppsFlyerWhitelistedKeywords";
        }
    }
}
