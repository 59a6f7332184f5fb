using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace TelraTia.Telemetry.Services
{
    /// <summary>
    /// This generic class provides the common methods which are required in order to track events, set user/event properties.
    /// </summary>
    public abstract class TelemetryService
    {
        const string DEBUG_TAG = "TELEMETRY_SERVICE";

        const string FIRST_INSTALL_DATE_KEY = "FIRST_INSTALL_DATE";
        const string NEW_INSTALL_EVENT = "NewInstall";
        const string DATE_FORMAT = "dd/MM/yyyy";

        /// <summary>
        /// Services start enabled, and Initialize then calls SetEnabled so subclasses can replace
        /// this default.
        /// </summary>
        protected bool m_IsEnabled = true;
        protected bool m_IsDebugEnabled = false;
        protected bool m_IsInitialized = false;
        protected bool m_IsLoggingEnabled = false;
        protected string m_SaveManagerKey = null;

        public TelemetryService() { }

        /// <summary>
        /// Provides the service's name when returned as a string.
        /// </summary>
        public abstract string Name { get; }

        /// <summary>
        /// Gets a value indicating whether this <see cref="TelraTia.Telemetry.Services.TelemetryService"/> is enabled.
        /// </summary>
        /// <value><c>true</c> if is enabled; otherwise, <c>false</c>.</value>
        public bool IsEnabled {
            get {
                return m_IsEnabled;
            }
            // The value is routed through SetEnabled so subclasses apply their own rules, which
            // means reading IsEnabled back may not return the assigned value.
            set {
                SetEnabled( value );
            }
        }

        /// <summary>
        /// Initialize the service with the indicated save manager key.
        /// </summary>
        /// <param name="saveManagerKey">Save manager key.</param>
        public virtual void Initialize( string saveManagerKey )
        {
            // The key is composed only once. Later calls keep the first key but still reapply the
            // enabled state.
            if( m_IsInitialized == false ) {
                // The service name is appended so each service gets its own key, so "Save" gives
                // "SaveAmplitude".
                m_SaveManagerKey = string.Format( "{0}{1}", saveManagerKey, Name );
                m_IsInitialized = true;
            }

            SetEnabled( m_IsEnabled );
        }

        /// <summary>
        /// Set the service enabled/disabled state to the new value.
        /// </summary>
        /// <param name="isEnabled">If set to <c>true</c> service is active; otherwise it is not.</param>
        protected virtual void SetEnabled( bool isEnabled )
        {
            m_IsEnabled = isEnabled;
        }

        /// <summary>
        /// Start a timed event.
        /// </summary>
        /// <param name="eventName">Event name.</param>
        /// <param name="parameters">Parameters.</param>
        public abstract void StartTimedEvent( string eventName, Dictionary< string, string > parameters = null );

        /// <summary>
        /// End a timed event.
        /// </summary>
        /// <param name="eventName">Event name.</param>
        /// <param name="parameters">Parameters.</param>
        public abstract void EndTimedEvent( string eventName, Dictionary< string, string > parameters = null );

        /// <summary>
        /// Removes a user property by it's key.
        /// </summary>
        /// <param name="key">The key of the property to remove from the service.</param>
        public abstract void RemoveUserProperty( string key );

        /// <summary>
        /// Sets a user property object for this user.  This method will replace existing properties.
        /// </summary>
        public abstract void SetUserProperty( string key, string value );

        /// <summary>
        /// Adds a key,value property object for this user.  This method will replace existing properties.
        /// </summary>
        public abstract void AddUserProperty( string key, Dictionary< string, string > parameters );

        /// <summary>
        /// Appends to an existing key,value property object or adds it if one does not exist for this user.
        /// </summary>
        public abstract void AppendUserProperty( string key, Dictionary< string, string > parameters );

        /// <summary>
        /// Updates the user properties.
        /// </summary>
        public abstract void UpdateUserProperties();

        /// <summary>
        /// This method determines if the event with the corresponding event name can be logged in this service, based on its connectivity and wheter the service allows this event to be logged.
        /// </summary>
        /// <param name="eventName">The name of the event to test against the whitelist or blacklist.</param>
        public abstract bool CanLogEvent( string eventName );

        /// <summary>
        /// Logs the event.
        /// </summary>
        /// <param name="eventName">Event name.</param>
        /// <param name="parameters">Parameters.</param>
        public abstract void LogEvent( string eventName, Dictionary< string, string > parameters = null );

        /// <summary>
        /// Logs the i ap event.  Only logs the event specifically as a purchase related event.
        /// </summary>
        /// <param name="productId">Product identifier.</param>
        /// <param name="price">Price.</param>
        /// <param name="currency">Currency.</param>
        /// <param name="receipt">Receipt.</param>
        /// <param name="transactionId">Transaction identifier.</param>
        public abstract void LogIAPEvent( string productId, double price, string currency, string receipt, string transactionId );

        /// <summary>
        /// Sends a first launch event with the first install date attached.
        /// </summary>
        protected void SendFirstLaunchEvent()
        {
            // This is the UTC date as day/month/four-digit year, so it does not depend on the
            // device's time zone. No install event is sent if the save manager does not exist yet
            // or this is not the first launch.
            var todayDate = DateTime.UtcNow.Date.ToString( DATE_FORMAT, CultureInfo.InvariantCulture );

            // Validate this is the first time the player has launched the game.
            if( SaveManager.IsInstanceNull == false && SaveManager.Instance.IsFirstLaunch ) {

                // Send the first install to the default telemetry service for analytic / resolution purposes.
                // No PII data is collected or sent, only install date to determine client version.
                var eventName = NEW_INSTALL_EVENT;
                var eventProperties = new Dictionary< string, string >() {
                    { FIRST_INSTALL_DATE_KEY, todayDate },
                };

                LandanoTelemetry.LogEvent( eventName, eventProperties, true );
            }
        }
    }
}
