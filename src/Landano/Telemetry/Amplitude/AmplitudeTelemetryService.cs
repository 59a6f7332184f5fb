using TelraTia.Configurations;
using TelraTia.Telemetry.Services;
using TelraTia.UnityIAP;
using TelraTia.UnityIAP.Products;
using System.Collections.Generic;
using UnityEngine;

namespace Landano.Telemetry.Amplitude
{
    /// <summary>
    /// This class wraps the Amplitude API into a service that can be used by the telemetry service.
    /// </summary>
    public class AmplitudeTelemetryService : TelemetryService
    {
        /// <summary>
        /// The virtual variables to be used when setting user or transaction properties.
        /// </summary>
        static readonly Dictionary< string, object > m_UserProperties = new Dictionary< string, object >();
        /// <summary>
        /// Both dictionaries are static, so every instance of this service shares one set of staged
        /// user properties and one purchase property set.
        /// </summary>
        static readonly Dictionary< string, object > m_EventProperties = new Dictionary< string, object >();

        const string SERVICE_NAME = "Amplitude";
        const string DEBUG_TAG = "AMPLITUDE_TELEMETRY_SERVICE";
        const string STANDARDIZED_PRICE = "StandardizedPrice";
        const string REAL_CURRENCY_SPENT = "RealCurrencySpent";

        public AmplitudeTelemetryService() : base() { }

        /// <summary>
        /// Provides the service's name when returned as a string.
        /// </summary>
        public override string Name { get; } = SERVICE_NAME;

        /// <summary>
        /// Set the service enabled/disabled state to the new value.
        /// </summary>
        /// <param name="isEnabled">If set to <c>true</c> service is active; otherwise it is not.</param>
        protected override void SetEnabled( bool isEnabled )
        {
            base.SetEnabled( isEnabled );
            // The configuration's flag overwrites the requested value, so IsEnabled follows the
            // remote configuration whatever is passed in.
            m_IsEnabled = AmplitudeWrapper.Configuration.TelemetryEnabled;
        }

        /// <summary>
        /// Initialize the service with the indicated save manager key.
        /// </summary>
        /// <param name="saveManagerKey">Save manager key.</param>
        public override void Initialize( string saveManagerKey )
        {
            // Returning early keeps the response handler from being subscribed twice, which would
            // make it run twice per response.
            if ( m_IsInitialized ) {
                return;
            }

            // Reading Configuration loads it first, and that load subscribes the wrapper's handler
            // before this one. C# events run handlers in subscription order, so on each response
            // the wrapper initializes Amplitude before this service re-reads its enabled flag and
            // sends the install event.
            AmplitudeWrapper.Configuration.ServerResponseReceived += OnServerResponseReceived;
            
            base.Initialize( saveManagerKey );
        }

        /// <summary>
        /// Start a timed event.  Not supported by this service.
        /// </summary>
        /// <param name="eventName">Event name.</param>
        /// <param name="parameters">Parameters.</param>
        public override void StartTimedEvent( string eventName, Dictionary< string, string > parameters = null )
        {
        }

        /// <summary>
        /// End a timed event.  Not supported by this service.
        /// </summary>
        /// <param name="eventName">Event name.</param>
        /// <param name="parameters">Parameters.</param>
        public override void EndTimedEvent( string eventName, Dictionary< string, string > parameters = null )
        {
        }

        /// <summary>
        /// Adds a key,value property object for this user.
        /// </summary>
        public override void AddUserProperty( string key, Dictionary< string, string > parameters )
        {
            // This goes straight to the SDK, unlike SetUserProperty, which only stages the value.
            global::Amplitude.Instance.addUserProperty( key, parameters.ToObjValue() );
        }

        /// <summary>
        /// Appends to an existing key,value property object or adds it if one does not exist for this user.
        /// </summary>
        public override void AppendUserProperty( string key, Dictionary< string, string > parameters )
        {
            global::Amplitude.Instance.appendUserProperty( key, parameters.ToObjValue() );
        }

        /// <summary>
        /// Removes a user property by it's key.
        /// </summary>
        /// <param name="key">The key of the property to remove from the service.</param>
        public override void RemoveUserProperty( string key )
        {
            // Only the staged set changes here, and nothing is sent to the service.
            if( string.IsNullOrEmpty( key ) == false && m_UserProperties.ContainsKey( key ) ) {
                m_UserProperties.Remove( key );
            }
        }

        /// <summary>
        /// Sets a user property for this user, replacing any existing value for the key.
        /// The properties are sent to the service when <see cref="UpdateUserProperties"/> is called.
        /// </summary>
        public override void SetUserProperty( string key, string value )
        {
            // Empty keys and null values are ignored, and any earlier value for the key stays in
            // place.
            if( string.IsNullOrEmpty( key ) == false && value != null ) {
                m_UserProperties[ key ] = value;
            }
        }

        /// <summary>
        /// Updates the user properties.
        /// </summary>
        public override void UpdateUserProperties()
        {
            // Before the wrapper has initialized Amplitude, nothing is sent and the staged
            // properties wait for the next call.
            if( AmplitudeWrapper.Initialized ) {
                global::Amplitude.Instance.setUserProperties( m_UserProperties );
            }
        }

        /// <summary>
        /// This method determines if the event with the corresponding event name can be logged in this service, based on whether the service allows this event to be logged.
        /// </summary>
        /// <param name="eventName">The name of the event to test against the whitelist or blacklist.</param>
        public override bool CanLogEvent( string eventName )
        {
            // An event passes only when the whitelist allows it and the blacklist does not list
            // it, so the blacklist wins when a name is in both.
            var canLogEvent = IsEventWhiteListedInService( eventName ) && !IsEventBlackListedInService( eventName );
            return canLogEvent;
        }

        /// <summary>
        /// Evaluates the whitelist in the remote configuration, to determine if the event assigned to the given name can be tracked in the service.
        /// </summary>
        /// <returns><c>true</c>, if event was whitelisted, <c>false</c> otherwise.</returns>
        /// <param name="eventName">The event name to evaluate the whitelist with.</param>
        bool IsEventWhiteListedInService( string eventName )
        {
            var whitelist = AmplitudeWrapper.Configuration.TelemetryWhitelist;
            bool eventWhiteListedInService = true;
            // An empty whitelist allows every event, and a non-empty one allows only listed names.
            // With a whitelist of {A}, A passes and B is dropped.
            if( whitelist.Count > 0 ) {
                eventWhiteListedInService = whitelist.Contains( eventName );
            }
            return eventWhiteListedInService;
        }

        /// <summary>
        /// Evaluates the blacklist in the remote configuration, to determine if the event assigned to the given name has been blacklisted from tracking in the service.
        /// </summary>
        /// <returns><c>true</c>, if the event is blacklisted, <c>false</c> otherwise.</returns>
        /// <param name="eventName">The event name to evaluate the blacklist with.</param>
        public bool IsEventBlackListedInService( string eventName )
        {
            var blacklist = AmplitudeWrapper.Configuration.TelemetryBlacklist;
            bool eventBlackListedInService = false;
            // An empty blacklist blocks nothing.
            if( blacklist.Count > 0 ) {
                eventBlackListedInService = blacklist.Contains( eventName );
            }
            return eventBlackListedInService;
        }

        /// <summary>
        /// Logs the telemetry event to the Amplitude API, to be tracked in the service.
        /// </summary>
        /// <param name="eventName">Event name.</param>
        /// <param name="parameters">Parameters.</param>
        public override void LogEvent( string eventName, Dictionary< string, string > parameters = null )
        {
            // The wrapper drops the event until Amplitude is initialized.
            AmplitudeWrapper.LogEvent( eventName, parameters );
        }

        /// <summary>
        /// Logs the i ap event.
        /// </summary>
        /// <param name="productId">Product identifier.</param>
        /// <param name="price">Price.</param>
        /// <param name="currency">Currency.</param>
        /// <param name="receipt">Receipt.</param>
        /// <param name="transactionId">Transaction identifier.</param>
        public override void LogIAPEvent( string productId, double price, string currency, string receipt, string transactionId )
        {
            // Revenue is reported only while the remote configuration enables purchase tracking.
            if( AmplitudeWrapper.Configuration.PurchaseTrackingEnabled ) {

                var product = Store.Instance.GetProduct( productId );

                // The shared dictionary is cleared first so values from an earlier purchase never
                // carry over.
                m_EventProperties.Clear();
                m_EventProperties.Add( STANDARDIZED_PRICE, product.StandardizedPrice );
                m_EventProperties.Add( REAL_CURRENCY_SPENT, product.Price );

                // Quantity is fixed at 1. The revenue figure is the product's standardized price,
                // and its local price is attached as a property.
                global::Amplitude.Instance.logRevenue( productId, 1, product.StandardizedPrice, receipt, transactionId, null, m_EventProperties );
            }
        }

        /// <summary>
        /// Called when the server response returns an updated configuration.  Allows us to decide if the service is still enabled remotely.
        /// </summary>
        void OnServerResponseReceived( DynamicConfiguration configuration )
        {
            // This re-reads the configured enabled flag, because the argument passed is replaced
            // inside SetEnabled.
            SetEnabled( m_IsEnabled );
            
            // Send the first install to the default telemetry service for analytic / resolution purposes.
            // No PII data is collected or sent, only install date to determine client version.
            SendFirstLaunchEvent();
        }
    }
}
