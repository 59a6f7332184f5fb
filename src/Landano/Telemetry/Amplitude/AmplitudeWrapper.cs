using TelraTia.Configurations;
using TelraTia.Telemetry.Services;
using TelraTia.Telemetry;
using TelraTia.UnityIAP;
using TelraTia.UnityIAP.Products;
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace Landano.Telemetry.Amplitude
{
    /// <summary>
    /// This class wraps the Amplitude API so it does not need to implement MonoBehaviour to use the service, instead delgating those responsibilites to this class.
    /// </summary>
    public class AmplitudeWrapper
    {
        /// <summary>
        /// This uses the same key and date format as the install event in TelemetryService.
        /// </summary>
        const string FIRST_INSTALL_DATE_KEY = "FIRST_INSTALL_DATE";
        const string TOTAL_NUMBER_OF_SESSION_KEY = "TOTAL_NB_SESSIONS";
        const string TOTAL_AMOUNT_SPENT_KEY = "TOTAL_AMOUNT_SPENT";
        const string TOTAL_NUMBER_OF_TRANSACTIONS_KEY = "TOTAL_NB_TRANSACTION";
        
        const string DATE_FORMAT = "dd/MM/yyyy";

        /// <summary>
        /// Determines is this wrapper has been initialized already.
        /// </summary>
        static bool m_Initialized = false;

        /// <summary>
        /// The configuration of the service that this wrapper manages.
        /// </summary>
        static AmplitudeConfiguration m_Configuration = null;

        /// <summary>
        /// Gets the configuration data associated with the service this class wraps.
        /// </summary>
        public static AmplitudeConfiguration Configuration {
            // Reading this property creates and loads the configuration on first use, which also
            // subscribes the initialization handler.
            get {
                Load();
                return m_Configuration;
            }
        }

        /// <summary>
        /// Gets whether the service has been initialized already.
        /// </summary>
        public static bool Initialized {
            get {
                return m_Initialized;
            }
        }

        public AmplitudeWrapper() { }

        /// <summary>
        /// Resets the wrapper state and releases its subscriptions so the service can be initialized again
        /// once an updated configuration is received.
        /// </summary>
        public static void Reset()
        {
            // Clearing the static state means the next Configuration read creates a new
            // configuration, and Amplitude can be initialized again on its response.
            m_Initialized = false;

            // Removing a handler that was never added has no effect on a C# event.
            Store.PurchaseSucceeded -= OnPurchaseSucceeded;

            // Cleanup references.
            if( m_Configuration != null ) {
                m_Configuration.ServerResponseReceived -= OnServerResponseReceived;
                m_Configuration = null;
            }
        }

        /// <summary>
        /// Loads the configuration of the wrapped service if it has not been loaded yet.
        /// </summary>
        public static void Load()
        {
            // The configuration is loaded at most once until Reset clears the reference.
            if( m_Configuration == null ) {

                // Load the configuration from either the local data file or the server.
                m_Configuration = ScriptableObject.CreateInstance< AmplitudeConfiguration >();
                m_Configuration.ServerResponseReceived += OnServerResponseReceived;
                m_Configuration.Load();
            }
        }

        /// <summary>
        /// Logs the event.
        /// </summary>
        /// <param name="eventName">Event name.</param>
        /// <param name="eventProperties">Event properties.</param>
        public static void LogEvent( string eventName, Dictionary< string, string > eventProperties )
        {
            // Events logged before initialization are dropped, not queued.
            if( m_Initialized == false ) {
                return;
            }

            // Null or empty properties send a plain event.
            if( eventProperties != null && eventProperties.Count > 0 ) {
                global::Amplitude.Instance.logEvent( eventName, eventProperties.ToObjValue() );
            } else {
                global::Amplitude.Instance.logEvent( eventName );
            }
        }

        /// <summary>
        /// Called when the server response returns an updated configuration.  Allows us to decide if the Amplitude should be initialized.
        /// </summary>
        static void OnServerResponseReceived( DynamicConfiguration configuration = null )
        {
            // Validate we want to use Amplitude (remotely).
            if( m_Configuration.Enabled && m_Initialized == false ) {
                
                // Initialize Amplitude now we have the API key (local or remote).
                m_Initialized = true;
                // The flag is set before the SDK calls, so this block runs at most once per
                // initialization, even if later responses arrive or a call below throws.
                var apiKey = m_Configuration.ApiKey;

                var isInternalDevice = false;
                isInternalDevice = HardwareManager.Instance.IsInternalDevice;
                // Internal test devices report under their own key so their data stays apart from
                // players' data.
                apiKey = isInternalDevice ? m_Configuration.InternalDevApiKey : apiKey;

                // Tracking options are set before init so they apply from the start.
                global::Amplitude.Instance.setTrackingOptions( m_Configuration.TrackingOptions );
                global::Amplitude.Instance.init( apiKey );
                global::Amplitude.Instance.logging = m_Configuration.DebugLogging;
                global::Amplitude.Instance.trackSessionEvents( m_Configuration.TrackSessionEvents );
                // Set-once keeps the first stored date, so later launches never overwrite it.
                global::Amplitude.Instance.setOnceUserProperty( FIRST_INSTALL_DATE_KEY, DateTime.UtcNow.Date.ToString( DATE_FORMAT, CultureInfo.InvariantCulture ) );
                // Adding 1 increments the session total once per initialization.
                global::Amplitude.Instance.addUserProperty( TOTAL_NUMBER_OF_SESSION_KEY, 1 );
                // This handler is subscribed only after init, so purchase totals are only sent
                // once the SDK is initialized.
                Store.PurchaseSucceeded += OnPurchaseSucceeded;
            }
        }

        /// <summary>
        /// When the store indicates a product purchase has succeeded, the user properties are updated to reflect the new total transaction amount / new total transaction count.
        /// </summary>
        static void OnPurchaseSucceeded( StoreProduct product )
        {
            // Each purchase adds its standardized price to the spent total and 1 to the
            // transaction count.
            global::Amplitude.Instance.addUserProperty( TOTAL_AMOUNT_SPENT_KEY, product.StandardizedPrice.ToString( CultureInfo.InvariantCulture ) );
            global::Amplitude.Instance.addUserProperty( TOTAL_NUMBER_OF_TRANSACTIONS_KEY, 1 );
        }
    }
}
