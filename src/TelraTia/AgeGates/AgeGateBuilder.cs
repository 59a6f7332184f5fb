using System;
using System.Collections.Generic;

namespace TelraTia.AgeGates
{
    /// <summary>
    /// Collects an age gate's challenge and callbacks, then opens the flow's age gate. Offline, the
    /// gate is not opened and the flow shows its no-internet notice instead. The gate reports back
    /// through the VIEW_CLOSED_ACTION callback, with its result under RESULT_KEY.
    /// </summary>
    public class AgeGateBuilder
    {
        #region Constants

        private const string SHOW_AGE_GATE_ACTION = "GO_TO_AGE_GATE";

        /// <summary>
        /// Parameter key of the challenge type handed to the age gate.
        /// </summary>
        public const string CHALLENGE_TYPE_KEY = "CHALLENGE_TYPE";

        #endregion

        #region Fields

        private readonly Dictionary<string, object> m_ChallengeParameters = new Dictionary<string, object>();

        #endregion

        #region Events

        /// <summary>
        /// Raised when the gate closes after the challenge was passed.
        /// </summary>
        public event Action Succeeded;

        #endregion

        #region Properties

        public AgeGate.eChallengeType ChallengeType { get; set; }

        /// <summary>
        /// Values the challenge uses, e.g. the images of a shape challenge. Handed to the gate
        /// under PARAMETER_KEY.
        /// </summary>
        public Dictionary<string, object> ChallengeParameters
        {
            get { return m_ChallengeParameters; }
        }

        #endregion

        #region Public methods

        public void ShowAgeGate()
        {
            Dictionary<string, object> parameters = new Dictionary<string, object>();
            parameters.Add(CHALLENGE_TYPE_KEY, ChallengeType);
            parameters.Add(AgeGateView.PARAMETER_KEY, m_ChallengeParameters);
            parameters.Add(AgeGateView.VIEW_CLOSED_ACTION, new Action<Dictionary<string, object>>(OnAgeGateClosed));

            SingletonComponent<FlowManager>.Instance.TryTriggerAgeGate(SHOW_AGE_GATE_ACTION, parameters);
        }

        #endregion

        #region Private methods

        private void OnAgeGateClosed(Dictionary<string, object> parameters)
        {
            object result;
            if (parameters != null && parameters.TryGetValue(AgeGateView.RESULT_KEY, out result)
                && result is AgeGateView.eAgeGateResult && (AgeGateView.eAgeGateResult)result == AgeGateView.eAgeGateResult.SUCCESS
                && Succeeded != null)
            {
                Succeeded();
            }
        }

        #endregion
    }
}
