/*
 * Sends heart particles from a blast emitter to the fame counter and raises the counter as each
 * one is absorbed. Initialize computes how many particles to emit from the start and end values,
 * capped by the particle system's maxParticles. OnBegin emits them and starts a looping tally
 * sound, or completes at once if there are none. Each absorption pulses the active panel and sets
 * the counter in proportion to the particles absorbed. The done callback sets the end value,
 * completes the state and stops the loop, while skipping clears the particles, stops the loop and
 * shows the end value.
 */
using NorleRia.Dressup.Progression.VFX;
using System.Collections.Generic;
using NorleRia.Utilities;
using UnityEngine;

namespace NorleRia.FamePayoff
{
    public class PayoffParticleState : FamePayoffState
    {
        private const int           MAX_PARTICLES               = 50;
        public const string         START_VALUE_PARAMETER       = "PARTICLE_START_VALUE_PARAMETER";
        public const string         END_VALUE_PARAMETER         = "PARTICLE_END_VALUE_PARAMETER";

        private const string HEARTS_TALLY_AUDIO_TAG = "HEARTS_TALLY";
        [SerializeField]
        private Transform           m_ParticleTarget;
        [SerializeField]
        private Transform           m_ParticleTargetWide;
        [SerializeField]
        private SteeredParticles    m_InitialBlastParticles;

        [SerializeField]
        private Pulse               m_PanelPulse;
        [SerializeField]
        private Pulse               m_PanelPulseWide;
        [SerializeField]
        private BoundedText         m_FameCountText;
        [SerializeField]
        private BoundedText         m_FameCountTextWide;
        private int                 m_StartValue;
        private int                 m_EndValue;

        private int                 m_ParticleToGive;
        private int                 m_ParticlesGiven;

        [Header("Audio")]
        [SerializeField]
        private AudioClip m_HeartsTallyLoop;
        [SerializeField]
        private AudioClip m_HeartsTallyEnd;

        public override void Initialize(Dictionary<string, object> parameters)
        {
            base.Initialize(parameters);

            if(parameters.ContainsKey(START_VALUE_PARAMETER))
                m_StartValue = (int)parameters[START_VALUE_PARAMETER];

            if(parameters.ContainsKey(END_VALUE_PARAMETER))
                m_EndValue = (int)parameters[END_VALUE_PARAMETER];

            // One particle per fame point up to the system's cap, so a start of 100, an end of 180
            // and maxParticles of 50 give 50 particles; a negative difference gives none.
            m_ParticleToGive            = m_EndValue - m_StartValue;
            m_ParticleToGive            = Mathf.Min(m_ParticleToGive, m_InitialBlastParticles.GetComponentInChildren<ParticleSystem>().main.maxParticles);
        }

        public override void OnBegin()
        {
            base.OnBegin();
            // Zero or fewer particles goes straight to done, which also keeps OnParticleAbsorbed
            // from dividing by zero.
            if(m_ParticleToGive > 0)
                PlayParticles();
            else
                m_IsDone = true;
        }

        public override string GetNextStateId()
        {
            return eFamePayoffStateId.PAYOFF_NUMBER_SCREENSHOT;
        }

        public override void SkipState()
        {
            m_InitialBlastParticles.Reset();
            m_InitialBlastParticles.gameObject.SetActive(false);

            // This is being skipped, ensure loop is killed
            AudioManager.Instance.StopLoopingSFX(HEARTS_TALLY_AUDIO_TAG);

            if(m_FameCountText.gameObject.activeInHierarchy)
                m_FameCountText.UpdateText(m_EndValue.ToString());

            if (m_FameCountTextWide.gameObject.activeInHierarchy)
                m_FameCountTextWide.UpdateText(m_EndValue.ToString());
        }

        private void PlayParticles()
        {
            m_ParticlesGiven        = 0;
            Vector3 target = m_ParticleTarget.position;

            // The wide target is used whenever it is active, otherwise the normal one.
            if (m_ParticleTargetWide.gameObject.activeInHierarchy)
                target = m_ParticleTargetWide.position;

            // Moves the target one unit less on z.
            target.z                -= 1.0f;
            m_InitialBlastParticles.Initialize(target, false, null, OnParticleAbsorbed, OnParticlesDone);
            m_InitialBlastParticles.Emit(m_InitialBlastParticles.transform.position, m_ParticleToGive, true);

            // Add looping heart tally sounds 
            AudioManager.Instance.PlayLoopingSFX(HEARTS_TALLY_AUDIO_TAG, null, m_HeartsTallyLoop, m_HeartsTallyEnd);
        }

        // Happens every time a heart is absorbed
        private void OnParticleAbsorbed(params object[] parameters)
        {
            if (m_PanelPulse.gameObject.activeInHierarchy)
                m_PanelPulse.CountedPulse(1.0f, m_PanelPulse.Stop);
            if (m_PanelPulseWide.gameObject.activeInHierarchy)
                m_PanelPulseWide.CountedPulse(1.0f, m_PanelPulseWide.Stop);

            m_ParticlesGiven        += 1;
            // In the example above, the first absorption is 1/50 of the way, Lerp gives 101.6 and
            // the counter shows 102. The last absorption reaches 180 even though fewer particles
            // than fame points were emitted.
            int value = Mathf.CeilToInt(Mathf.Lerp(m_StartValue, m_EndValue, (float)m_ParticlesGiven / m_ParticleToGive));

            value = Mathf.Clamp(value, 0, m_EndValue);

            SetFameCountText(value);
        }

        private void OnParticlesDone(params object[] parameters)
        {
            SetFameCountText(m_EndValue);
            // The values are cleared only after the final text is shown.
            m_StartValue            = 0;
            m_EndValue              = 0;
            m_IsDone                = true;

            // Gaurentee loop kill (regardless of note duration).
            AudioManager.Instance.StopLoopingSFX(HEARTS_TALLY_AUDIO_TAG);
        }

        private void SetFameCountText(int value)
        {
            // Both layouts are updated when both are active.
            if (m_FameCountText.gameObject.activeInHierarchy)
                m_FameCountText.UpdateText(value.ToString());

            if (m_FameCountTextWide.gameObject.activeInHierarchy)
                m_FameCountTextWide.UpdateText(value.ToString());
        }
    }
}
