/*
 * Holds the client request, progression and telemetry tracker of one dress-up session and reports
 * the session as always resumable. OnDestroy cleans the tracker's event registrations before
 * dropping all three references.
 */
using NorleRia.Dressup.Progression;
using NorleRia.Dressup.Requests;
using NorleRia.Dressup.BI;

namespace NorleRia.Dressup
{
    public class DressupSaveState : SaveState
    {
        public ClientRequest ClientRequest { get; set; }
        public DressUpProgression Progression { get; set; }
        public DressupTelemetry DressupTelemetry { get; set; }

        protected override void OnDestroy()
        {
            ClientRequest = null;
            Progression = null;
            DressupTelemetry.Clean();
            DressupTelemetry = null;
        }

        public override bool CanResume()
        {
            return true;
        }
    }
}
