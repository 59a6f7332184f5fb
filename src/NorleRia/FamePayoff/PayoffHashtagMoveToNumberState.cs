/*
 * Flies the heart from its anchor to the fame counter, then tallies the counter from a start value
 * to an end value. Initialize builds a move timer and a count timer from the serialized durations
 * and reads the values and the done callback, and Update ticks both timers every frame. OnBegin
 * starts the move; when the move finishes, the heart hides, the count timer starts and the panel
 * pulses, and the state completes when counting ends. Whichever counter layout, normal or wide, is
 * active in the hierarchy is the one aimed at and updated. OnEnd runs the done callback so the
 * parent can count finished hashtags.
 */
using NorleRia.Utilities;
using UnityEngine;
using System.Collections.Generic;

namespace NorleRia.FamePayoff
{
    public class PayoffHashtagMoveToNumberState : FamePayoffState
    {
        public const string START_VALUE_PARAMETER   = "HASHTAG_START_VALUE_PARAMETER";
        public const string END_VALUE_PARAMETER     = "HASHTAG_END_VALUE_PARAMETER";
        public const string ON_DONE_PARAMETER       = "ON_DONE_PARAMETER";

        [Header("Move + scaling")]
        [SerializeField]
        private Transform           m_HeartAnchor;
        [SerializeField]
        private Transform           m_TargetAnchor;
        [SerializeField]
        private Transform           m_TargetAnchorWide;
        [SerializeField]
        private AnimationCurve      m_ScaleCurve;
        [SerializeField]
        private InterpolateValue.EaseType m_EasingType;

        private Vector3             m_HeartStartPosition;
        private Vector3             m_HeartStartScale;

        [SerializeField]
        private float               m_MoveTime;
        private Timer               m_MoveTimer;
        private Vector3             m_Target;

        [SerializeField]
        private Pulse               m_PanelPulse;
        [SerializeField]
        private Pulse               m_PanelPulseWide;

        [Header("Count")]
        [SerializeField]
        private BoundedText         m_CountText;
        [SerializeField]
        private BoundedText         m_CountTextWide;
        [SerializeField]
        private float               m_CountTime;
        private Timer               m_CountTimer;
        private int                 m_StartValue;
        private int                 m_EndValue;

        private System.Action       m_OnDone;

        [Header("Audio")]
        [SerializeField]
        private AudioClip m_HashtagTallySFX;

        /// <summary>
        /// Timers are created in Initialize, so the null checks keep Update from failing before
        /// then.
        /// </summary>
        private void Update()
        {
            if(m_CountTimer != null)
                m_CountTimer.Update();

            if(m_MoveTimer != null)
                m_MoveTimer.Update();
        }

        public override void Initialize(Dictionary<string, object> parameters)
        {
            base.Initialize(parameters);

            // New timers are built on each Initialize, each with its update and done handlers
            // attached.
            m_MoveTimer         = new Timer(m_MoveTime, false);
            m_MoveTimer.m_OnUpdate += OnMoveTimerUpdate;
            m_MoveTimer.m_OnDone   += OnMoveDone;

            m_CountTimer        = new Timer(m_CountTime, false);
            m_CountTimer.m_OnUpdate += OnCountTimerUpdate;
            m_CountTimer.m_OnDone   += OnCountTimerDone;

            if (parameters.ContainsKey(START_VALUE_PARAMETER))
                m_StartValue = (int)parameters[START_VALUE_PARAMETER];

            if (parameters.ContainsKey(END_VALUE_PARAMETER))
                m_EndValue = (int)parameters[END_VALUE_PARAMETER];

            if (parameters.ContainsKey(ON_DONE_PARAMETER))
                m_OnDone = (System.Action)parameters[ON_DONE_PARAMETER];
        }

        public override void OnBegin()
        {
            base.OnBegin();

            m_MoveTimer.Start();
            // The start position and target are sampled here, not in Initialize, so they reflect
            // the layout at the moment the state begins.
            m_HeartStartPosition        = m_HeartAnchor.position;

            // The normal target is used when it is active, otherwise the wide one.
            if (m_TargetAnchor.gameObject.activeInHierarchy)
                m_Target                    = m_TargetAnchor.position;
            else
                m_Target                    = m_TargetAnchorWide.position;

            // Keeps the heart at its starting depth so only x and y are interpolated.
            m_Target.z                  = m_HeartStartPosition.z;

            // With nothing to add, such as a start and end of 40, the move and count are skipped
            // and the state finishes straight away with the final value shown.
            if (m_StartValue == m_EndValue)
            {
                SkipState();
                OnCountTimerDone();
            }
        }

        public override void OnEnd()
        {
            base.OnEnd();

            if(m_OnDone != null)
                m_OnDone();
        }

        public override void SkipState()
        {
            // Timers are reset and the heart hidden only when this state is the current one in its
            // context; the final count is written either way.
            if(m_FamePayoffContext != null && m_FamePayoffContext.CurrentState != null && m_FamePayoffContext.CurrentState == this)
            {
                m_MoveTimer.Reset();
                m_CountTimer.Reset();

                m_HeartAnchor.gameObject.SetActive(false);
            }

            UpdateCount(1.0f);
        }

        private void OnMoveTimerUpdate()
        {
            // Position follows the eased ratio, while scale reads the curve at the raw ratio.
            Vector3 newPos                  = Vector3.Lerp(m_HeartStartPosition, m_Target, InterpolateValue.GetValue(m_EasingType, 1.0f, m_MoveTimer.Ratio, 0.0f));
            m_HeartAnchor.position          = newPos;

            Vector3 newScale = Vector3.one * m_ScaleCurve.Evaluate(m_MoveTimer.Ratio);
            m_HeartAnchor.localScale        = newScale;
        }

        private void OnMoveDone()
        {
            m_HeartAnchor.gameObject.SetActive(false);

            // The tally starts only after the heart arrives.
            m_CountTimer.Start();

            AudioManager.Instance.PlaySFX(m_HashtagTallySFX);

            // The pulse is skipped when the start and end values are equal.
            if (m_StartValue != m_EndValue)
            {
                if (m_PanelPulse.gameObject.activeInHierarchy)
                    m_PanelPulse.CountedPulse(1.0f, m_PanelPulse.Stop);
                else
                    m_PanelPulseWide.CountedPulse(1.0f, m_PanelPulseWide.Stop);
            }
        }

        private void OnCountTimerUpdate()
        {
            UpdateCount(m_CountTimer.Ratio);
        }

        private void UpdateCount(float ratio)
        {
            // Rounds up: with start 10, end 15 and ratio 0.3, Lerp gives 11.5 and the counter
            // shows 12. Mathf.Lerp clamps the ratio to 0..1.
            int value = Mathf.CeilToInt(Mathf.Lerp(m_StartValue, m_EndValue, ratio));

            // The shown value is kept between 0 and the end value.
            value = Mathf.Clamp(value, 0, m_EndValue);

            if (m_CountText.gameObject.activeInHierarchy)
                m_CountText.UpdateText(value.ToString());
            else
                m_CountTextWide.UpdateText(value.ToString());
        }

        private void OnCountTimerDone()
        {
            // Writing the end value here makes the counter finish exactly on it, even if the last
            // timer update fell short.
            m_IsDone = true;
            UpdateCount(1.0f);
        }
    }
}
