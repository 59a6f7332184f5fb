/*
 * Keeps the country and region codes in memory, backed by SaveManager, with "XX" as the unknown
 * marker. Getters reload from storage while the cached code is empty or "XX". Setters turn empty
 * input into "XX" and save only values that changed. It also checks codes against the
 * CountryCodes.GDPR list.
 */
using System.Collections.Generic;
using TelraTia.DataServerClientModule;
using TelraTia.DataServerClientModule.Constants;

namespace TelraTia.DataServerClientModule
{
    public class DataServerClientLocale
    {
        private static class SaveManagerKeys
        {
            public const string LAST_KNOWN_COUNTRY_CODE = "LastKnownCountryCode";
            public const string LAST_KNOWN_REGION_CODE = "LastKnownRegionCode";
        }

        private string m_CountryCode;
        private string m_RegionCode;

        public string CountryCode
        {
            get { return GetCountryCode(); }
            set { SetCountryCode(value); }
        }

        public string RegionCode
        {
            get { return GetRegionCode(); }
            set { SetRegionCode(value); }
        }

        /// <summary>
        /// Returns true at the first listed code that needs GDPR; a null or empty list, or one with
        /// no GDPR codes, gives false.
        /// </summary>
        public bool IsGdprComplianceRequired(IList<string> countryCodes)
        {
            bool required = false;

            if (countryCodes != null)
            {
                for (int index = 0; index < countryCodes.Count; ++index)
                {
                    required = IsGdprComplianceRequired(countryCodes[index]);
                    if (required)
                    {
                        break;
                    }
                }
            }

            return required;
        }

        public bool IsGdprComplianceRequired(string countryCode)
        {
            bool required = false;

            // Null or empty codes give false without consulting the GDPR list.
            if (!string.IsNullOrEmpty(countryCode))
            {
                required = CountryCodes.GDPR.Contains(countryCode);
            }

            return required;
        }

        public static bool IsUnknownCountryCode(string countryCode)
        {
            return countryCode == "XX";
        }

        /// <summary>
        /// Outside play mode the save store is not read and the default comes back; an empty stored
        /// value also falls back to the default.
        /// </summary>
        private static string Load(string key, string defaultValue)
        {
            string value = null;
            if (UnityEngine.Application.isPlaying)
            {
                value = SaveManager.Instance.Load(key, defaultValue);
            }

            if (string.IsNullOrEmpty(value))
            {
                value = defaultValue;
            }
            return value;
        }

        private static void Save(string key, string value)
        {
            // Writes are dropped when no SaveManager exists or outside play mode, so the value
            // then lives only in the cached field.
            if (!SaveManager.IsInstanceNull && UnityEngine.Application.isPlaying)
            {
                SaveManager.Instance.Save(key, value);
            }
        }

        private string GetCountryCode()
        {
            // Unknown values keep being retried: with "XX" cached and "DE" stored, the next read
            // returns "DE" and caches it.
            if (string.IsNullOrEmpty(m_CountryCode) || m_CountryCode == "XX")
            {
                m_CountryCode = Load(SaveManagerKeys.LAST_KNOWN_COUNTRY_CODE, "XX");
            }

            return m_CountryCode;
        }

        private string GetRegionCode()
        {
            if (string.IsNullOrEmpty(m_RegionCode) || m_RegionCode == "XX")
            {
                m_RegionCode = Load(SaveManagerKeys.LAST_KNOWN_REGION_CODE, "XX");
            }

            return m_RegionCode;
        }

        private void SetCountryCode(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                value = "XX";
            }

            // Only changes are saved; the first set of "XX" on a fresh instance is still saved,
            // since the cached field starts null.
            if (m_CountryCode != value)
            {
                Save(SaveManagerKeys.LAST_KNOWN_COUNTRY_CODE, value);
            }

            m_CountryCode = value;
        }

        private void SetRegionCode(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                value = "XX";
            }

            if (m_RegionCode != value)
            {
                Save(SaveManagerKeys.LAST_KNOWN_REGION_CODE, value);
            }

            m_RegionCode = value;
        }
    }
}
