/*
 * Forwards each popup event name and its optional string parameters unchanged to LandanoTelemetry.
 * Events holds the popup's event names.
 */
using TelraTia.Telemetry;
using System.Collections.Generic;

namespace Landano.LegalRequirements.Popup.Telemetry
{
    /// <summary>
    /// Sends popup events through the shared LandanoTelemetry logger.
    /// </summary>
    public static class LegalPopupTelemetry
    {
        /// <summary>
        /// parameters may be null; it is passed through as given.
        /// </summary>
        public static void LogEvent(string eventName, Dictionary<string, string> parameters = null)
        {
            LandanoTelemetry.LogEvent(eventName, parameters);
        }

        public class Events
        {
            public const string POPUP_SHOWN = "LegalPopup.PopupShown";
            public const string LINK_PRESSED = "LegalPopup.LinkPressed";
            public const string CONFIRM_PRESSED = "LegalPopup.ConfirmPressed";
        }
    }
}
