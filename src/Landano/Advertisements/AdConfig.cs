using System.Collections;
using System.Collections.Generic;
using TelraTia.Configurations;
using TelraTia.Extensions;
using TelraTia.JsonUtilities;

namespace Landano.Advertisements
{
    /// <summary>
    /// The settings of one ad SDK, read from the configuration file of its key and updatable
    /// through remote resources: whether the SDK is used, its SDK id, test mode and the ad
    /// locations it serves.
    /// </summary>
    public abstract class AdConfig : SwrveDynamicConfiguration
    {
        #region Types

        /// <summary>
        /// The kinds of ad a location shows; None for a type the game does not know.
        /// </summary>
        public enum AdType
        {
            None,
            Interstitial,
            Reward
        }

        /// <summary>
        /// One ad location: the SDK's id for it (ad unit or zone), its ad type and its priority,
        /// lower first.
        /// </summary>
        public class AdEntry
        {
            public AdEntry(Hashtable ht)
            {
                m_Id = ht.GetValue(Keys.ID, string.Empty);
                m_Type = ht.GetValue(Keys.TYPE, AdConfig.AdType.None);
                m_Priority = ht.GetValue(Keys.PRIORITY, 0);
            }

            /// <summary>
            /// Empty when the entry has no id.
            /// </summary>
            public string Id
            {
                get { return m_Id; }
            }

            public int Priority
            {
                get { return m_Priority; }
            }

            /// <summary>
            /// Parsed from the entry's "Type" text, ignoring case.
            /// </summary>
            public AdType AdType()
            {
                return m_Type;
            }

            #region Member Variables

            private readonly string m_Id;
            private readonly AdConfig.AdType m_Type;
            private readonly int m_Priority;

            #endregion
        }

        #endregion

        #region Configuration Properties

        public bool Enabled
        {
            get { return m_Enabled; }
        }

        /// <summary>
        /// The SDK's own key or id; empty when the configuration has none.
        /// </summary>
        public string SDKPrimaryID
        {
            get { return m_SDKPrimaryID; }
        }

        public bool TestModeEnabled
        {
            get { return m_TestModeEnabled; }
        }

        public List<AdEntry> Locations
        {
            get { return m_Locations; }
        }

        #endregion

        #region Member Variables

        private bool m_Enabled;
        private string m_SDKPrimaryID = string.Empty;
        private bool m_TestModeEnabled;
        private List<AdEntry> m_Locations = new List<AdEntry>();

        #endregion

        #region Json Serialization

        private static class Keys
        {
            public const string ENABLED = "Enabled";
            public const string SDK_PRIMARY_ID = "SDKPrimaryID";
            public const string TEST_MODE_ENABLED = "TestModeEnabled";
            public const string LOCATIONS = "Locations";
            public const string ID = "Id";
            public const string TYPE = "Type";
            public const string PRIORITY = "Priority";
        }

        /// <summary>
        /// A missing file leaves the SDK disabled with no locations. Location elements that are
        /// not objects are skipped.
        /// </summary>
        protected override void LoadFromJsonFile(JSONFile jsonFile)
        {
            if (jsonFile != null)
            {
                Hashtable data = jsonFile.Values;

                m_Enabled = data.GetValue(Keys.ENABLED, false);
                m_SDKPrimaryID = data.GetValue(Keys.SDK_PRIMARY_ID, string.Empty);
                m_TestModeEnabled = data.GetValue(Keys.TEST_MODE_ENABLED, false);

                m_Locations = new List<AdEntry>();
                ArrayList locations = data[Keys.LOCATIONS] as ArrayList;
                if (locations != null)
                {
                    foreach (object location in locations)
                    {
                        Hashtable ht = location as Hashtable;
                        if (ht != null)
                        {
                            m_Locations.Add(new AdEntry(ht));
                        }
                    }
                }
            }
        }

        #endregion
    }
}
