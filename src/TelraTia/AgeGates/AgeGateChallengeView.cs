/*
 * Runs an age-gate challenge when the view loads and reports its outcome when it closes.
 * OnViewLoaded picks the challenge type, creates one answer button per digit or shape, draws a
 * random three-entry code and writes it into the question. Each tap goes to OnAnswer, which fills
 * m_Answer until it holds three entries, sets m_Result and asks the flow to close. OnViewClosed
 * then hands m_Result to the callback kept in m_OnClosed, so the result must be set before the
 * close action is triggered.
 */
using System;
using System.Collections.Generic;
using TelraTia.AgeGates.Configurations;
using TelraTia.Configurations;
using UnityEngine;

namespace TelraTia.AgeGates
{
    /// <summary>
    /// The flow's age gate. It asks to tap three answers in the order the question names them:
    /// digits for the DEFAULT challenge, shapes cut from the given image for SHAPE_IMAGE. It closes
    /// with SUCCESS, FAILED or CANCELLED under RESULT_KEY, handed to the VIEW_CLOSED_ACTION callback.
    /// </summary>
    public class AgeGateChallengeView : View
    {
        #region Constants

        /// <summary>
        /// Number of taps a player gives: the code holds this many entries, and the answer is
        /// judged when it reaches this count.
        /// </summary>
        private const int CODE_LENGTH = 3;
        private const int DIGIT_COUNT = 10;
        private const int SHAPE_COUNT = 4;

        private const string QUESTION_KEY = "AGE_GATE_QUESTION";
        private const string DIGIT_KEY_PREFIX = "AGE_GATE_DIGIT_";
        private const string SHAPE_KEY_PREFIX = "AGE_GATE_SHAPE_";
        private const string IMAGE_PARAMETER = "IMAGE_SHAPE_GATE";
        private const string MASK_PARAMETER = "MASK_SHAPE_GATE";
        private const string MAIN_TEXTURE = "_MainTex";
        private const string MASK_TEXTURE = "_SrcTex";

        #endregion

        #region Fields

        [SerializeField]
        private LocalizedText m_QuestionText = null;
        [SerializeField]
        private UIButton m_CloseButton = null;
        [SerializeField]
        private UIButton m_AnswerPrefab = null;
        [SerializeField]
        private Transform m_AnswerAnchor = null;
        [SerializeField]
        private MeshRenderer m_ShapeImage = null;

        private readonly List<int> m_Code = new List<int>();
        private readonly List<int> m_Answer = new List<int>();
        /// <summary>
        /// Stays CANCELLED unless three taps were judged, so closing through the close button
        /// reports CANCELLED.
        /// </summary>
        private AgeGateView.eAgeGateResult m_Result = AgeGateView.eAgeGateResult.CANCELLED;
        private Action<Dictionary<string, object>> m_OnClosed;

        #endregion

        #region View overrides

        public override void OnViewLoaded(Dictionary<string, object> parameters)
        {
            base.OnViewLoaded(parameters);

            AgeGateConfiguration configuration = DynamicConfiguration.Create<AgeGateConfiguration>();
            // A location in the parameters wins, its name upper-cased for the configuration's
            // lookup. Otherwise the builder's challenge type is used, and failing both, the
            // configured default.
            AgeGate.eChallengeType type = parameters.ContainsKey(AgeGateView.LOCATION_KEY)
                ? configuration.GetLocationOverride(parameters[AgeGateView.LOCATION_KEY].ToString().ToUpper())
                : parameters.ContainsKey(AgeGateBuilder.CHALLENGE_TYPE_KEY) ? (AgeGate.eChallengeType)parameters[AgeGateBuilder.CHALLENGE_TYPE_KEY] : configuration.AgeGateChallengeType;
            bool isShape = type == AgeGate.eChallengeType.SHAPE_IMAGE;
            string keyPrefix = isShape ? SHAPE_KEY_PREFIX : DIGIT_KEY_PREFIX;
            int answerCount = isShape ? SHAPE_COUNT : DIGIT_COUNT;

            for (int i = 0; i < answerCount; i++)
            {
                // A copy per pass: the lambda would otherwise capture the single loop variable,
                // and every button would report answerCount.
                int answer = i;
                UIButton button = Instantiate(m_AnswerPrefab);
                button.transform.SetParent(m_AnswerAnchor, false);
                button.ButtonFiredResponse += () => OnAnswer(answer);
                LocalizedText label = button.GetComponentInChildren<LocalizedText>();
                if (label != null)
                {
                    label.UpdateText(LocalizationManager.Instance.GetLocalizedString(keyPrefix + i));
                }
            }

            List<string> names = new List<string>();
            for (int i = 0; i < CODE_LENGTH; i++)
            {
                // The upper bound is exclusive, so entries run from 0 to answerCount - 1 and may
                // repeat, e.g. 7, 7, 2 for digits. Each entry is named through the same key as its
                // button's label.
                m_Code.Add(UnityEngine.Random.Range(0, answerCount));
                names.Add(LocalizationManager.Instance.GetLocalizedString(keyPrefix + m_Code[i]));
            }
            m_QuestionText.UpdateText(string.Format(LocalizationManager.Instance.GetLocalizedString(QUESTION_KEY), string.Join(", ", names)));

            Dictionary<string, object> challenge = parameters.ContainsKey(AgeGateView.PARAMETER_KEY) ? parameters[AgeGateView.PARAMETER_KEY] as Dictionary<string, object> : null;
            bool hasImage = isShape && challenge != null && challenge.ContainsKey(IMAGE_PARAMETER);
            // Shown only for a shape challenge that was given an image; the digit challenge always
            // hides it.
            m_ShapeImage.gameObject.SetActive(hasImage);
            if (hasImage)
            {
                m_ShapeImage.material.SetTexture(MAIN_TEXTURE, challenge[IMAGE_PARAMETER] as Texture2D);
                // The mask is optional; without one the mask slot is set to null.
                m_ShapeImage.material.SetTexture(MASK_TEXTURE, challenge.ContainsKey(MASK_PARAMETER) ? challenge[MASK_PARAMETER] as Texture2D : null);
            }

            m_OnClosed = GetParameter(AgeGateView.VIEW_CLOSED_ACTION) as Action<Dictionary<string, object>>;
            m_CloseButton.gameObject.SetActive(configuration.ShowCloseButton);
            m_CloseButton.ButtonFiredResponse += Close;
        }

        protected override void OnViewClosed()
        {
            base.OnViewClosed();

            if (m_OnClosed != null)
            {
                // Only the result is passed on; AgeGateBuilder raises Succeeded when it is
                // SUCCESS.
                m_OnClosed(new Dictionary<string, object> { { AgeGateView.RESULT_KEY, m_Result } });
            }
        }

        #endregion

        #region Private methods

        /// <summary>
        /// The gate answers once, when the code is complete: SUCCESS only when every tap matched.
        /// </summary>
        private void OnAnswer(int answer)
        {
            // Taps reaching a view that is not opened, such as one closing after its third tap,
            // are dropped.
            if (State == eStateId.OPENED)
            {
                m_Answer.Add(answer);
                if (m_Answer.Count == CODE_LENGTH)
                {
                    // Comparing the comma-joined lists checks both values and order. Taps 7, 7, 2
                    // against code 7, 7, 2 give "7,7,2" on both sides and SUCCESS; taps 7, 2, 7
                    // give FAILED.
                    m_Result = string.Join(",", m_Answer) == string.Join(",", m_Code) ? AgeGateView.eAgeGateResult.SUCCESS : AgeGateView.eAgeGateResult.FAILED;
                    Close();
                }
            }
        }

        /// <summary>
        /// Only an opened gate closes: a tap while it closes changes nothing.
        /// </summary>
        private void Close()
        {
            if (State == eStateId.OPENED)
            {
                // Closing is asked of the flow, not done here.
                SingletonComponent<FlowManager>.Instance.TriggerAction(AgeGateView.CLOSE_ACTION_KEY);
            }
        }

        #endregion
    }
}
