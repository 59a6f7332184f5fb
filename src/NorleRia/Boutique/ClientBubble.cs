/*
 * A speech-bubble button that bounces in when shown and then draws attention to itself with a
 * timed colour hint. Once shown, a Timer walks through m_HintSequence: each entry gives a duration
 * and an update callback, and each completion calls OnHintTimerDone to start the next entry.
 * Alongside it, the hint bounce loops. Pressing the button stops both and shows the pressed
 * colour; releasing or cancelling restores the normal colour and restarts the bounce. The timer is
 * only advanced from StateIndependentUpdate.
 */
using System.Collections.Generic;
using NorleRia.Dressup;
using NorleRia.Dressup.Requests;
using TelraTia.Extensions;

namespace NorleRia.Boutique
{
    /// <summary>
    /// Speech bubble containing request
    /// </summary>
    public class ClientBubble : ShowHideBase
    {
        static readonly UnityEngine.Color32 ICON_COLOUR_UP = new UnityEngine.Color32(227, 0, 29, 255);
        static readonly UnityEngine.Color32 ICON_COLOUR_DOWN = new UnityEngine.Color32(255, 51, 94, 255);
        static readonly UnityEngine.Color32 ICON_COLOUR_HINT = new UnityEngine.Color32(240, 102, 0, 255);

        [UnityEngine.SerializeField]
        [UnityEngine.Header("Show")]
        BouncyScale m_Bounce;

        [UnityEngine.SerializeField]
        [UnityEngine.Header("Button Effect")]
        UIButton m_UIButton;

        [UnityEngine.SerializeField]
        BouncyScale m_HintBounce;

        KeyValuePair<float, Timer.OnUpdate>[] m_HintSequence;
        int m_HintSequenceIndex;
        Timer m_HintTimer = new Timer();

        void Awake()
        {
            // Hint steps in order: a 0.2 s pause with no update, then a fade to the hint colour,
            // back, to it again and back, 1.3 s in total.
            m_HintSequence = new KeyValuePair<float, Timer.OnUpdate>[]
            {
                new KeyValuePair<float, Timer.OnUpdate>(0.2f, null),
                new KeyValuePair<float, Timer.OnUpdate>(0.3f, OnFadeInUpdate),
                new KeyValuePair<float, Timer.OnUpdate>(0.3f, OnFadeOutUpdate),
                new KeyValuePair<float, Timer.OnUpdate>(0.3f, OnFadeInUpdate),
                new KeyValuePair<float, Timer.OnUpdate>(0.2f, OnFadeOutUpdate)
            };
        }

        public override void Initialize()
        {
            base.Initialize();

            // Keeps the bubble at unit world scale whatever its parent's scale.
            this.transform.SetLossyScale(UnityEngine.Vector3.one);

            m_Bounce.Initialize(true);
            Hide(true);

            m_UIButton.ButtonUpResponse += OnButtonUp;
            m_UIButton.ButtonCancelResponse += OnButtonUp;
            m_UIButton.ButtonDownResponse += OnButtonDown;
            m_UIButton.ButtonFiredResponse += OnButtonFired;

            m_HintTimer.IsHandlingPauseManager = true;
        }

        protected override void OnShowStart()
        {
            base.OnShowStart();

            m_UIButton.m_IconSprite.color = ICON_COLOUR_UP;
            // The show transition lasts exactly as long as the bounce.
            this.m_AnimationTime = m_Bounce.TotalTime;
            m_Bounce.Initialize(true);
            m_Bounce.StartBounce();
            m_Bounce.ItemToScale.SetActive(true);
        }

        protected override void OnShown()
        {
            base.OnShown();

            StartHintTimer();
            StartHintBounce();
        }

        protected override void OnHideStart()
        {
            m_HintTimer.Stop();
            m_Bounce.ItemToScale.SetActive(false);
        }

        protected override void StateIndependentUpdate()
        {
            base.StateIndependentUpdate();

            m_HintTimer.Update();
        }

        void OnButtonUp()
        {
            m_UIButton.m_IconSprite.color = ICON_COLOUR_UP;
            StartHintBounce();
        }

        void OnButtonDown()
        {
            // Pressing cancels both hint effects, so a running fade update can't overwrite the
            // pressed colour.
            m_HintBounce.StopBounce(true);
            m_HintTimer.Stop();
            m_UIButton.m_IconSprite.color = ICON_COLOUR_DOWN;
        }

        void OnButtonFired()
        {
            m_UIButton.m_IconSprite.color = ICON_COLOUR_UP;
        }

        void StartHintTimer()
        {
            m_HintSequenceIndex = 0;
            m_HintTimer.m_OnDone = OnHintTimerDone;
            // Called directly to start step 0; after that, the timer calls it as each step ends.
            OnHintTimerDone();
        }

        void OnHintTimerDone()
        {
            // With five steps, calls at index 0 to 4 each start a step. The call after the fifth
            // step finds index 5 and clears the update callback, ending the sequence; the index
            // keeps increasing after that.
            if (m_HintSequenceIndex < m_HintSequence.Length)
            {
                m_HintTimer.m_OnUpdate = m_HintSequence[m_HintSequenceIndex].Value;
                m_HintTimer.Start(m_HintSequence[m_HintSequenceIndex].Key);
            }
            else
            {
                m_HintTimer.m_OnUpdate = null;
                m_HintTimer.m_OnTimerDone = null;
            }

            m_HintSequenceIndex++;
        }

        void OnFadeInUpdate()
        {
            m_UIButton.m_IconSprite.color = UnityEngine.Color32.LerpUnclamped(ICON_COLOUR_UP, ICON_COLOUR_HINT, m_HintTimer.Ratio);
        }

        void OnFadeOutUpdate()
        {
            // Ratio runs 0 to 1 over the step, so 1 - ratio takes the icon from the hint colour
            // back to the normal colour.
            m_UIButton.m_IconSprite.color = UnityEngine.Color32.LerpUnclamped(ICON_COLOUR_UP, ICON_COLOUR_HINT, 1.0f - m_HintTimer.Ratio);
        }

        void StartHintBounce()
        {
            // Passes LoopHintBounce, which restarts the bounce with the same callbacks, and
            // StartHintTimer, which restarts the colour sequence from step 0.
            m_HintBounce.StartBounce(0, LoopHintBounce, StartHintTimer);
        }

        void LoopHintBounce()
        {
            m_HintBounce.StartBounce(LoopHintBounce, StartHintTimer);
        }
    }
}
