/*
 * Keeps a static registry of telemetry services, at most one per concrete type, plus one shared
 * set of user properties that every service receives. CreateService registers a service,
 * initializes it and immediately pushes the current properties to it. Event and property calls
 * then fan out to every registered service. Property keys are upper-cased on the way in. Any
 * change to the stored properties ends in UpdateUserProperties, which re-sends the full property
 * set to each service, and so does any InfoChanged or LocaleChanged notification hooked up in the
 * static constructor.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

using TelraTia.Telemetry.Services.Properties;

namespace TelraTia.Telemetry.Services
{
    public static class TelemetryServiceManager
    {
        public static IDictionary<string, string> UserProperties { get { return m_UserProperties.KeyValuePairs; } }
        public static ICollection ListOfServices { get { return m_Services.Values; } }


        /// <summary>
        /// Runs on first use of the class, so location or locale changes resync all services
        /// without a caller asking. TelemetryLocationInfo's add accessor removes the handler before
        /// adding it, so that event never holds this handler twice.
        /// </summary>
        static TelemetryServiceManager()
        {
            m_Services = new Dictionary<string, TelemetryService>();
            m_UserProperties = new UserProperties();
            m_UserProperties.LoadDefaults();

            // Set up event listeners
            TelemetryLocationInfo.InfoChanged += UpdateUserProperties;
            LocalizationManager.Instance.LocaleChanged += UpdateUserProperties;
        }

        /// <summary>
        /// The key is the full name of T itself. A second call for the same T returns the first
        /// instance and ignores its saveManagerKey, and GetService must be asked with that exact
        /// type.
        /// </summary>
        public static T CreateService<T>(string saveManagerKey)
            where T : TelemetryService, new()
        {
            // Get our service's type for persistance
            string type = typeof(T).ToString();

            // If a service is already added return it
            if (m_Services.ContainsKey(type))
            {
                return m_Services[type] as T;
            }

            // Construct the service and store it in our dictionary
            T service = new T();

            // Initialize our service
            service.Initialize(saveManagerKey);

            // Registered only after Initialize returns, so a throwing Initialize leaves nothing
            // stored and a later call tries again.
            m_Services.Add(type, service);

            // Set important user properties as soon as the service is created
            SetServiceUserProperties(service, m_UserProperties);

            return service;
        }

        /// <summary>
        /// Only drops the registry entry; the next CreateService for T builds and initializes a new
        /// instance. An unregistered type is ignored.
        /// </summary>
        public static void DestroyService<T>()
            where T : TelemetryService
        {
            // Get our service's type for persistance
            string type = typeof(T).ToString();

            if (m_Services.ContainsKey(type))
            {
                m_Services.Remove(type);
            }
        }

        /// <summary>
        /// Returns null when no service of exactly type T is registered, for example when asking
        /// for a base type after a subclass was created.
        /// </summary>
        public static T GetService<T>()
            where T : TelemetryService
        {
            // Get our service's type for persistance
            string type = typeof(T).ToString();

            if (m_Services.ContainsKey(type))
            {
                return m_Services[type] as T;
            }

            return null;
        }

        public static void StartTimedEvent(string eventName, Dictionary<string, string> parameters = null)
        {
            foreach (var s in m_Services)
            {
                s.Value.StartTimedEvent(eventName, parameters);
            }
        }

        public static void EndTimedEvent(string eventName, Dictionary<string, string> parameters = null)
        {
            foreach (var s in m_Services)
            {
                s.Value.EndTimedEvent(eventName, parameters);
            }
        }

        /// <summary>
        /// Upper-cases the key like every setter, so GetUserProperty("country") reads what
        /// SetUserProperty("Country", ...) stored. A null key throws on ToUpper.
        /// </summary>
        public static string GetUserProperty(string key)
        {
            return m_UserProperties.Get(key.ToUpper());
        }

        public static void RemoveUserProperty(string key)
        {
            key = key.ToUpper();
            m_UserProperties.Remove(key);

            foreach (var s in m_Services)
            {
                s.Value.RemoveUserProperty(key);
            }
        }

        /// <summary>
        /// Stores the value, then re-sends every stored property to every service, not just this
        /// one.
        /// </summary>
        public static void SetUserProperty(string key, Func<string> value)
        {
            key = key.ToUpper();
            m_UserProperties.Set(key, value);

            UpdateUserProperties();
        }

        public static void SetUserProperty(string key, string value)
        {
            key = key.ToUpper();
            m_UserProperties.Set(key, value);

            UpdateUserProperties();
        }

        /// <summary>
        /// Not kept in the shared property set, so services created afterwards never receive it,
        /// unlike values given to SetUserProperty; the key is also passed on without upper-casing.
        /// </summary>
        public static void AddUserProperty(string key, Dictionary<string, string> parameters)
        {
            foreach (TelemetryService service in ListOfServices)
            {
                service.AddUserProperty(key, parameters);
            }
        }

        public static void AppendUserProperty(string key, Dictionary<string, string> parameters)
        {
            foreach (TelemetryService service in ListOfServices)
            {
                service.AppendUserProperty(key, parameters);
            }
        }

        /// <summary>
        /// Null values are skipped, not removed, so a key that is already set keeps its old value.
        /// Other values become strings through ToString; for example, 42 becomes "42". Services are
        /// updated once, after the whole loop.
        /// </summary>
        public static void SetUserProperties(IDictionary properties)
        {
            foreach (string key in properties.Keys)
            {
                string uppercaseKey = key.ToUpper();

                object objectValue = properties[key];
                if (objectValue != null)
                {
                    string stringValue = objectValue.ToString();
                    m_UserProperties.Set(uppercaseKey, stringValue);
                }
            }

            UpdateUserProperties();
        }

        /// <summary>
        /// Each service first receives every stored pair and then runs its own
        /// UpdateUserProperties, so it acts on the complete set.
        /// </summary>
        public static void UpdateUserProperties()
        {
            // Loop through every service and update user properties
            foreach (var o in m_Services)
            {
                SetServiceUserProperties(o.Value, m_UserProperties);
                o.Value.UpdateUserProperties();
            }
        }

        private static void SetServiceUserProperties(TelemetryService service, UserProperties properties)
        {
            if (service != null && properties != null)
            {
                foreach (var kvp in properties.KeyValuePairs)
                {
                    service.SetUserProperty(kvp.Key.ToUpper(), kvp.Value);
                }
            }
        }

        private static readonly Dictionary<string, TelemetryService> m_Services;
        private static readonly UserProperties m_UserProperties;
    }
}
