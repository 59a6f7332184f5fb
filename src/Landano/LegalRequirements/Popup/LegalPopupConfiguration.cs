/*
 * Holds the legal popup's remote settings, read from the JSON configuration named by Key
 * ("LegalPopup"). LoadFromJsonFile copies each top-level value into a private field and passes the
 * matching Defaults constant as the fallback. LoadItems turns the Links array into PopupItem
 * values. Other code reads the result only through get-only properties, so nothing outside this
 * class changes a loaded value.
 */
using System.Collections;
using System.Collections.Generic;
using TelraTia.Configurations;
using TelraTia.Extensions;
using TelraTia.JsonUtilities;

namespace Landano.LegalRequirements.Popup
{
    public class LegalPopupConfiguration : SwrveDynamicConfiguration
    {
        #region Public Properties

        /// <summary>
        /// One link entry: a localization key for its label and the address it opens. Both fields
        /// are fixed at construction.
        /// </summary>
        public struct PopupItem
        {
            public PopupItem(Hashtable ht)
            {
                // Text and URL are looked up with string.Empty as the fallback rather than null.
                m_Text = ht.GetValue("Text", string.Empty);
                m_URL = ht.GetValue("URL", string.Empty);
            }

            public string TextKey
            {
                get
                {
                    return m_Text;
                }
            }

            public string URL
            {
                get
                {
                    return m_URL;
                }
            }

            #region Member Variables

            private readonly string m_Text;
            private readonly string m_URL;

            #endregion
        }

        #endregion

        #region Configuration Properties

        protected override string Key
        {
            get
            {
                return CONFIG_FILENAME;
            }
        }
        public bool Enabled
        {
            get
            {
                return m_Enabled;
            }
        }
        public string TitleKey
        {
            get
            {
                return m_TitleKey;
            }
        }
        public string MessageKey
        {
            get
            {
                return m_MessageKey;
            }
        }
        public List<PopupItem> Links
        {
            get
            {
                return m_Links;
            }
        }

        public bool DidUpdateFromServer
        {
            get
            {
                return true;
            }
        }

        public bool ShowESRB
        {
            get
            {
                return m_ShowESRB;
            }
        }

        public bool ShowCloseButton
        {
            get
            {
                return m_ShowCloseButton;
            }
        }

        /// <summary>
        /// Lets LegalView show the popup on internal devices even when its other show conditions
        /// fail.
        /// </summary>
        public bool InternalForceShow
        {
            get
            {
                return m_InternalForceShow;
            }
        }

        #endregion

        #region Constants

        private const string CONFIG_FILENAME = "LegalPopup";

        #endregion

        #region Member Variables

        private bool m_Enabled;
        private string m_TitleKey;
        private string m_MessageKey;
        private List<PopupItem> m_Links;

        private bool m_ShowESRB;
        private bool m_ShowCloseButton;
        private bool m_InternalForceShow;

        #endregion


        #region Json Serialization

        /// <summary>
        /// JSON field names looked up by LoadFromJsonFile.
        /// </summary>
        private static class Keys
        {
            public const string ENABLED = "Enabled";
            public const string TITLE_KEY = "TitleKey";
            public const string MESSAGE_KEY = "MessageKey";
            public const string LINKS = "Links";
            public const string BUTTONS = "Buttons";
            public const string HEADER_IMAGES = "HeaderImages";
            public const string FOOTER_IMAGES = "FooterImages";
            public const string SHOW_ESRB = "ShowESRB";
            public const string SHOW_CLOSE_BUTTON = "ShowCloseButton";
            public const string INTERNAL_FORCE_SHOW = "InternalForceShow";
        }

        #endregion

        #region Defaults

        /// <summary>
        /// Fallbacks passed with each lookup: the popup is off, titles and messages are empty and
        /// the optional elements are off unless the JSON sets them.
        /// </summary>
        private static class Defaults
        {
            public const bool ENABLED = false;
            public const string TITLE_KEY = "";
            public const string MESSAGE_KEY = "";
            public const bool SHOW_ESRB = false;
            public const bool SHOW_CLOSE_BUTTON = false;
            public const bool INTERNAL_FORCE_SHOW = false;
        }

        #endregion

        /// <summary>
        /// Runs only when the file exists and has at least one value. Otherwise nothing is assigned
        /// and every field keeps its current value, so Links stays null until a load succeeds.
        /// </summary>
        protected override void LoadFromJsonFile(JSONFile jsonFile)
        {
            if (jsonFile != null && jsonFile.Values.Count > 0)
            {
                var data = jsonFile.Values;

                if (data != null)
                {
                    m_Enabled = data.GetValue(Keys.ENABLED, Defaults.ENABLED);
                    m_TitleKey = data.GetValue(Keys.TITLE_KEY, Defaults.TITLE_KEY);
                    m_MessageKey = data.GetValue(Keys.MESSAGE_KEY, Defaults.MESSAGE_KEY);
                    m_ShowESRB = data.GetValue(Keys.SHOW_ESRB, Defaults.SHOW_ESRB);
                    m_ShowCloseButton = data.GetValue(Keys.SHOW_CLOSE_BUTTON, Defaults.SHOW_CLOSE_BUTTON);
                    m_InternalForceShow =  data.GetValue(Keys.INTERNAL_FORCE_SHOW, Defaults.INTERNAL_FORCE_SHOW);

                    // Links
                    m_Links = LoadItems(data[Keys.LINKS] as ArrayList);
                }
            }
        }

        /// <summary>
        /// Builds a fresh list on each call, so a reload replaces Links instead of appending to it.
        /// A Links value that is not an ArrayList arrives here as null and yields an empty list.
        /// Entries that are not objects are skipped: [{"Text":"A","URL":"u"}, 5, {"URL":"v"}] gives
        /// two items, and the second has an empty TextKey.
        /// </summary>
        private static List<PopupItem> LoadItems(ArrayList arrayList)
        {
            var items = new List<PopupItem>();

            if (arrayList != null)
            {
                for (var i = 0; i < arrayList.Count; i++)
                {
                    var ht = arrayList[i] as Hashtable;

                    if (ht != null)
                    {
                        var item = new PopupItem(ht);
                        items.Add (item);
                    }
                }
            }

            return items;
        }
    }
}
