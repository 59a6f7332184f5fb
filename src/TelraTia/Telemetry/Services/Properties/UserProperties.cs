using System;
using System.Collections.Generic;

namespace TelraTia.Telemetry.Services.Properties
{
    /// <summary>
    /// The user properties shared by the telemetry services. A property holds a getter that is
    /// read each time the values are listed, so the defaults (locations, language) stay current.
    /// </summary>
    public class UserProperties
    {
        #region Constants

        public const string DEVICE_LOCATION = "DEVICE_LOCATION";
        public const string STORE_LOCATION = "STORE_LOCATION";
        public const string LANGUAGE = "LANGUAGE";

        #endregion

        #region Fields

        private readonly Dictionary<string, Func<string>> m_Properties = new Dictionary<string, Func<string>>();

        #endregion

        #region Properties

        /// <summary>
        /// A copy of every property with its current value.
        /// </summary>
        public IDictionary<string, string> KeyValuePairs
        {
            get
            {
                Dictionary<string, string> values = new Dictionary<string, string>();
                foreach (KeyValuePair<string, Func<string>> property in m_Properties)
                {
                    values[property.Key] = property.Value != null ? property.Value() : null;
                }
                return values;
            }
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Adds the properties every service gets: where the device and the store are, and the
        /// language, which the manager pushes again when the location info or the locale changes.
        /// </summary>
        public void LoadDefaults()
        {
            Set(DEVICE_LOCATION, () => TelemetryLocationInfo.DeviceLocation);
            Set(STORE_LOCATION, () => TelemetryLocationInfo.StoreLocation);
            Set(LANGUAGE, () => LocalizationManager.Instance.Language);
        }

        /// <summary>
        /// The current value of a property, or null when it is missing.
        /// </summary>
        public string Get(string key)
        {
            Func<string> value;
            return m_Properties.TryGetValue(key, out value) && value != null ? value() : null;
        }

        public void Set(string key, Func<string> value)
        {
            m_Properties[key] = value;
        }

        public void Set(string key, string value)
        {
            m_Properties[key] = () => value;
        }

        public void Remove(string key)
        {
            m_Properties.Remove(key);
        }

        #endregion
    }
}
