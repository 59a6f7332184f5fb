using TelraTia.BelnoTra;
using Landano.LegalRequirements.Popup.Telemetry;

namespace Landano.LegalRequirements.Popup
{
    /// <summary>
    /// Button effect that sends one telemetry event each time the button is released, with no
    /// payload.
    /// </summary>
    public class TelemetryEventButtonEffect : BUIButtonEffect
    {
        /// <described>
        /// <para>
        /// When the Button is released, this method is called to be able to raise an
        /// event to the analytics via a telemetry event.
        /// </para>
        /// </described>
        protected override void OnButtonReleased(IBUIButton button)
        {
            // The event name is a literal string; analytics queries matching it break if it is
            // renamed.
            Landano.LegalRequirements.Popup.Telemetry.LegalPopupTelemetry.LogEvent("LegalPopup.ConfirmPressed", null);
        }
    }
}
