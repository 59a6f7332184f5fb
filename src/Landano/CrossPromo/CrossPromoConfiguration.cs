/*
 * Holds the cross-promotion settings and per-app entries, filled from a parsed JSON file.
 * LoadFromJsonFile reads each setting from the file's Values table by its Keys name, passing the
 * matching Defaults constant as fallback. It then rebuilds the app table by turning each raw
 * per-app Hashtable into an immutable AppData. The settings are exposed read-only, except
 * AppDetails, which hands out the live table.
 */
using System.Collections;
using TelraTia.Configurations;
using TelraTia.Extensions;

namespace Landano.CrossPromo
{
    /// <summary>
    /// Fields start equal to the Defaults constants, so before any load, or after a load given a
    /// null file, the getters report those values and the app table is empty.
    /// </summary>
    public class CrossPromoConfiguration : SwrveDynamicConfiguration
    {
        // Swrve Config Filename
        const string CONFIG_FILENAME = "CrossPromo";

        #region bool
        // Is the Cross Promo Feature Enabled
        bool m_Enabled = true;
        // Number of App Launches we must have before the Cross Promo Feature is enabled
        int m_RequiredLaunches = 1;
        // Number of times the tray opens before the player sees the tray pop open in the SoftCurrency Scene
        int m_TrayOpenFrequencyCrossPromo = 1;
        // Number of times the tray opens before the player sees the tray pop open on the Main Menu
        int m_TrayOpenFrequencyMainMenu = 1;
        // Music to play in the Cross Promo Scene
        string m_CrossPromoSceneMusic = string.Empty;
        // Show the age gate image
        bool m_ShowAgeGateImage = true;
        // Auto Open the Tray after this number of seconds
        float m_AutoOpenTime = 5f;
        // Base resolution of the custom image we download, higher resolution will be slower to download but bigger quality
        int m_StandardImageResolution = 128;
        // Cross Promo Scene Fade In Time
        float m_CrossPromoSceneFadeInTime = 1f;
        #endregion bool

        #region string
        // App Campaign Token that must be pass through in the url
        string m_AppCampaignToken = string.Empty;
        // App Provider Token that must be passed through in the url
        string m_ProviderToken = string.Empty;
        #endregion string

        #region Hashtable
        // Details we need on each app
        Hashtable m_AppDetails = new Hashtable();
        #endregion Hashtable

        /// <summary>
        /// The fields are private and written only by LoadFromJsonFile, so these values change only
        /// when it runs.
        /// </summary>
        public bool Enabled { get { return m_Enabled; } }
        public int RequiredLaunches { get { return m_RequiredLaunches; } }
        public int TrayOpenFrequencyCrossPromo { get { return m_TrayOpenFrequencyCrossPromo; } }
        public int TrayOpenFrequencyMainMenu { get { return m_TrayOpenFrequencyMainMenu; } }
        public string CrossPromoSceneMusic { get { return m_CrossPromoSceneMusic; } }
        public bool ShowAgeGateImage { get { return m_ShowAgeGateImage; } }
        public float AutoOpenTime { get { return m_AutoOpenTime; } }
        public int StandardImageResolution { get { return m_StandardImageResolution; } }
        public float CrossPromoSceneFadeInTime { get { return m_CrossPromoSceneFadeInTime; } }

        public string AppCampaignToken { get { return m_AppCampaignToken; } }
        public string ProviderToken { get { return m_ProviderToken; } }

        /// <summary>
        /// Gives null for an app name not in the table, as Hashtable does for a missing key; after
        /// a load every stored value is an AppData.
        /// </summary>
        public AppData this[string key] { get { return (AppData)m_AppDetails[key]; } }
        /// <summary>
        /// Exposes the live table, which callers can change. Each load replaces the table as a
        /// whole, so a reference kept across a reload still sees the old entries.
        /// </summary>
        public Hashtable AppDetails { get { return m_AppDetails; } }

        /// <summary>
        /// JSONFile.Initialize keeps only the part of a file name before the first underscore as
        /// its FileKey. A file DefaultPathWithKey finds for this name, such as
        /// Configs/CrossPromo_GooglePlay, therefore yields CrossPromo again, which a name
        /// containing an underscore would not.
        /// </summary>
        protected override string Key { get { return CONFIG_FILENAME; } }

        /// <summary>
        /// A null file leaves every field as it was. The settings are overwritten first, then the
        /// raw AppDetails value is replaced by a table of AppData built from it.
        /// </summary>
        protected override void LoadFromJsonFile(TelraTia.JsonUtilities.JSONFile jsonFile)
        {
            if (jsonFile != null)
            {
                var values = jsonFile.Values;
                if (values != null)
                {
                    m_Enabled = values.GetValue(Keys.ENABLED, Defaults.ENABLED);
                    m_RequiredLaunches = values.GetValue(Keys.REQUIRED_LAUNCHES, Defaults.REQUIRED_LAUNCHES);
                    m_TrayOpenFrequencyCrossPromo = values.GetValue(Keys.TRAY_OPEN_FREQUENCY_CROSS_PROMO, Defaults.TRAY_OPEN_FREQUENCY_CROSS_PROMO);
                    m_TrayOpenFrequencyMainMenu = values.GetValue(Keys.TRAY_OPEN_FREQUENCY_MAIN_MENU, Defaults.TRAY_OPEN_FREQUENCY_MAIN_MENU);
                    m_CrossPromoSceneMusic = values.GetValue(Keys.CROSS_PROMO_SCENE_MUSIC, Defaults.CROSS_PROMO_SCENE_MUSIC);
                    m_ShowAgeGateImage = values.GetValue(Keys.SHOW_AGE_GATE_IMAGE, Defaults.SHOW_AGE_GATE_IMAGE);
                    m_AutoOpenTime = values.GetValue(Keys.AUTO_OPEN_TIME, Defaults.AUTO_OPEN_TIME);
                    m_StandardImageResolution = values.GetValue(Keys.STANDARD_IMAGE_RESOLUTION, Defaults.STANDARD_IMAGE_RESOLUTION);
                    m_CrossPromoSceneFadeInTime = values.GetValue(Keys.CROSS_PROMO_SCENE_FADE_IN_TIME, Defaults.CROSS_PROMO_SCENE_FADE_IN_TIME);

                    m_AppCampaignToken = values.GetValue(Keys.APP_CAMPAIGN_TOKEN, Defaults.APP_CAMPAIGN_TOKEN);
                    m_ProviderToken = values.GetValue(Keys.PROVIDER_TOKEN, Defaults.PROVIDER_TOKEN);

                    // This is the raw value, a table mapping each app name to its own table, or
                    // the shared Defaults table. It is only read below, never modified.
                    m_AppDetails = values.GetValue(Keys.APP_DETAILS, Defaults.APP_DETAILS);

                    // Results go into a new table rather than the one being enumerated, because
                    // changing a Hashtable while iterating its Keys throws. m_AppDetails may also
                    // be the static Defaults.APP_DETAILS shared by every instance.
                    Hashtable appDetails = new Hashtable();
                    foreach (string key in m_AppDetails.Keys)
                    {
                        // A non-null value that is not a Hashtable makes this cast throw, which
                        // ends the load with m_AppDetails still holding the raw table. Null
                        // entries, such as the default table's only one, are skipped.
                        var appValue = (Hashtable)m_AppDetails[key];
                        if (appValue != null)
                        {
                            // For an entry {"IsFeatured": true, "StoreKey": "s"}, the four missing
                            // fields are read with the AppData defaults passed as fallbacks.
                            var isFeatured = appValue.GetValue(AppData.IS_FEATURED_KEY, AppData.IS_FEATURED_DEFAULT);
                            var storeKey = appValue.GetValue(AppData.STORE_KEY, AppData.STORE_KEY_DEFAULT);
                            var trayIconImage = appValue.GetValue(AppData.TRAY_ICON_IMAGE_KEY, AppData.TRAY_ICON_IMAGE_DEFAULT);
                            var maskImage = appValue.GetValue(AppData.MASK_IMAGE_KEY, AppData.MASK_IMAGE_DEFAULT);
                            var highlightImage = appValue.GetValue(AppData.HIGHLIGHT_IMAGE_KEY, AppData.HIGHLIGHT_IMAGE_DEFAULT);
                            var useLocalAssets = appValue.GetValue(AppData.USE_LOCAL_ASSET_KEY, AppData.USE_LOCAL_ASSET_DEFAULT);

                            // Keys come from a Hashtable, so Add never meets a duplicate.
                            appDetails.Add(key, new AppData(isFeatured, storeKey, trayIconImage, maskImage, highlightImage, useLocalAssets));
                        }
                    }
                    // The built table replaces the raw one only after every entry has converted.
                    m_AppDetails = appDetails;

                }
            }
        }

        #region Defaults
        /// <summary>
        /// Default values for each property
        /// </summary>
        class Defaults
        {
            /// <summary>
            /// These values are also the outer class's field initializers, so keep both in step, or
            /// an instance that never loads will report settings different from these fallbacks.
            /// </summary>
            public const bool ENABLED = true;
            public const int REQUIRED_LAUNCHES = 1;
            public const int TRAY_OPEN_FREQUENCY_CROSS_PROMO = 1;
            public const int TRAY_OPEN_FREQUENCY_MAIN_MENU = 1;
            public const string CROSS_PROMO_SCENE_MUSIC = "";
            public const bool SHOW_AGE_GATE_IMAGE = true;
            public const float AUTO_OPEN_TIME = 5f;
            public const int STANDARD_IMAGE_RESOLUTION = 128;
            public const float CROSS_PROMO_SCENE_FADE_IN_TIME = 1f;

            public const string APP_CAMPAIGN_TOKEN = "";
            public const string PROVIDER_TOKEN = "";

            /// <summary>
            /// Unlike the const values, this is one mutable table shared by every instance. Its
            /// single entry is null, which the load loop skips, so falling back to it gives an
            /// empty app table.
            /// </summary>
            public static Hashtable APP_DETAILS = new Hashtable() { { "Default", null } };

        }
        #endregion Defaults

        /// <summary>
        /// One app's entry. Its fields are readonly and set only by the constructor, so an instance
        /// never changes after creation.
        /// </summary>
        public class AppData
        {
            // Key names
            public const string IS_FEATURED_KEY = "IsFeatured";
            /// <summary>
            /// Property names looked up inside each app's own object, not at the top level of the
            /// file.
            /// </summary>
            public const string STORE_KEY = "StoreKey";
            public const string TRAY_ICON_IMAGE_KEY = "TrayIcon";
            public const string MASK_IMAGE_KEY = "Mask";
            public const string HIGHLIGHT_IMAGE_KEY = "Highlight";
            public const string USE_LOCAL_ASSET_KEY = "UseLocalAssets";

            // Default Values
            public const bool IS_FEATURED_DEFAULT = false;
            public const string STORE_KEY_DEFAULT = "";
            public const string TRAY_ICON_IMAGE_DEFAULT = "";
            public const string MASK_IMAGE_DEFAULT = "";
            public const string HIGHLIGHT_IMAGE_DEFAULT = "";
            public const bool USE_LOCAL_ASSET_DEFAULT = false;

            // Public Properties
            public bool IsFeatured { get { return m_IsFeatured; } }
            public string StoreKey { get { return m_StoreKey; } }
            public string TrayIconImagePath { get { return m_TrayIconImagePath; } }
            public string MaskImagePath { get { return m_MaskImagePath; } }
            public string HighlightImagePath { get { return m_HighlightImagePath; } }
            public bool UseLocalAssets { get { return m_UseLocalAssets; } }

            // Readonly variables
            readonly bool m_IsFeatured;
            readonly string m_StoreKey;
            readonly string m_TrayIconImagePath;
            readonly string m_MaskImagePath;
            readonly string m_HighlightImagePath;
            readonly bool m_UseLocalAssets;

            /// <summary>
            /// Stores the arguments as given, with no checks, so empty strings and nulls are kept.
            /// </summary>
            public AppData(bool isFeatured, string storeKey, string trayIconImagePath, string maskImagePath, string highlightImagePath, bool useLocalAssets)
            {
                m_IsFeatured = isFeatured;
                m_StoreKey = storeKey;
                m_TrayIconImagePath = trayIconImagePath;
                m_MaskImagePath = maskImagePath;
                m_HighlightImagePath = highlightImagePath;
                m_UseLocalAssets = useLocalAssets;
            }
        }

        #region Keys
        /// <summary>
        /// Key Names for our JSON File
        /// </summary>
        static class Keys
        {
            /// <summary>
            /// Property names read by LoadFromJsonFile, each paired with the Defaults constant of
            /// the same name.
            /// </summary>
            public const string ENABLED = "Enabled";
            public const string REQUIRED_LAUNCHES = "RequiredLaunches";
            public const string TRAY_OPEN_FREQUENCY_CROSS_PROMO = "TrayOpenFrequencyCrossPromo";
            public const string TRAY_OPEN_FREQUENCY_MAIN_MENU = "TrayOpenFrequencyMainMenu";
            public const string CROSS_PROMO_SCENE_MUSIC = "CrossPromoSceneMusic";
            public const string SHOW_AGE_GATE_IMAGE = "ShowAgeGateImage";
            public const string AUTO_OPEN_TIME = "AutoOpenTime";
            public const string STANDARD_IMAGE_RESOLUTION = "StandardImageResolution";
            public const string CROSS_PROMO_SCENE_FADE_IN_TIME = "CrossPromoSceneFadeInTime";

            public const string APP_CAMPAIGN_TOKEN = "AppCampaignToken";
            public const string PROVIDER_TOKEN = "ProviderToken";

            /// <summary>
            /// Names the object that maps each app name to an object holding the AppData keys.
            /// </summary>
            public const string APP_DETAILS = "AppDetails";
        }
        #endregion Keys
    }
}
