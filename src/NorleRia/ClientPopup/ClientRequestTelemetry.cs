using NorleRia.BI;
using NorleRia.Dressup.Requests;

namespace NorleRia.ClientPopup
{
    /// <summary>
    /// The telemetry of a client's request bubble: how the player left it, after how long,
    /// whether the text was skipped and whether the request was locked.
    /// </summary>
    public class ClientRequestTelemetry : TelemetryTracker
    {
        #region Fields

        private readonly RequestData m_Request;
        private readonly bool m_IsLocked;

        #endregion

        #region Properties

        public bool DidSkipText { get; set; }

        #endregion

        #region Constructors

        public ClientRequestTelemetry(RequestData request, bool isLocked)
        {
            m_Request = request;
            m_IsLocked = isLocked;
        }

        #endregion

        #region Public methods

        public override void Reset()
        {
            base.Reset();
            DidSkipText = false;
        }

        /// <summary>
        /// Sends the bubble's close; args[0] is how it was left.
        /// </summary>
        public void OnBubbleExited(object sender, params object[] args)
        {
            Telemetry.CloseClientRequestScreen(
                RequestManager.Instance.TotalCompleted.ToString(),
                m_Request.ClientId,
                args.Length > 0 ? args[0].ToString() : string.Empty,
                GetDuration(),
                DidSkipText.ToString().ToLower(),
                m_IsLocked.ToString().ToLower());
        }

        #endregion
    }
}
