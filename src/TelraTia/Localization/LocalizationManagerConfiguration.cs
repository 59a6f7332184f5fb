/*
 * Holds string-to-string localization overrides read from a dynamic configuration stored under the
 * key "LocalizationManager". LoadFromJsonFile copies the entries of the "LocalizationOverwrites"
 * table into a dictionary that callers read through Overrides.
 */
using TelraTia.Configurations;
using TelraTia.Extensions;
using TelraTia.JsonUtilities;
using System.Collections;
using System.Collections.Generic;

namespace TelraTia.Localization
{
    public class LocalizationManagerConfiguration : SwrveDynamicConfiguration
    {
        const string CONFIG_FILENAME = "LocalizationManager";

        public IDictionary<string, string> Overrides
        {
            // Returns the live dictionary, so changes made by a caller affect every later reader.
            get { return m_LocalizationOverwrites; }
        }

        protected override string Key => CONFIG_FILENAME;

        /// <summary>
        /// Loads add to this dictionary rather than replace it, so keys from an earlier load stay
        /// unless a later load writes the same key.
        /// </summary>
        Dictionary<string, string> m_LocalizationOverwrites = new Dictionary<string, string>();

        protected override void LoadFromJsonFile(JSONFile jsonFile)
        {
            if (jsonFile != null)
            {
                Hashtable values = jsonFile.Values;
                if ((values != null) && values.Contains(Keys.LOCALIZATION_OVERWRITES))
                {
                    Hashtable overrides = values.GetValue(Keys.LOCALIZATION_OVERWRITES, Defaults.LOCALIZATION_OVERWRITES);
                    foreach (DictionaryEntry entry in overrides)
                    {
                        // Keys and values are cast to string, so a non-string entry throws
                        // InvalidCastException; null or empty keys are skipped and a null value is
                        // stored as null.
                        string key = (string)entry.Key;
                        if (!string.IsNullOrEmpty(key))
                        {
                            m_LocalizationOverwrites[key] = (string)entry.Value;
                        }
                    }
                }
            }
        }

        static class Keys
        {
            public const string LOCALIZATION_OVERWRITES = "LocalizationOverwrites";
        }

        static class Defaults
        {
            public static Hashtable LOCALIZATION_OVERWRITES = new Hashtable();
        }
    }
}
