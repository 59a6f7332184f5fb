/*
 * A fame-payoff state that flies fame hearts into the top bar. Initialize reads the amount and the
 * starting level from the parameters. OnBegin starts the particles and marks the state done when
 * they finish, or marks it done at once when the amount is 0 or less. SkipState refreshes the
 * display only if the hearts have not started. The next state is always the FTUX state.
 */
using System.Collections.Generic;
using UnityEngine;
using NorleRia.FameSystem;

namespace NorleRia.FamePayoff
{
    public class PayoffPlayFameBarParticlesState : FamePayoffState
    {
        public const string AMOUNT_TO_GIVE_PARAMETER = "AMOUNT_TO_GIVE_PARAMETER";
        public const string PREVIOUS_LEVEL_PARAMETER = "PREVIOUS_LEVEL_PARAMETER";
        
        [SerializeField]
        private Transform m_SpawnPosition = null;
        [SerializeField]
        private Transform m_SpawnPositionWide = null;

        int m_AmountOfFame;
        int m_PreviousLevel;

        private bool m_HasStartedGivingHearts;

        public override void Initialize(Dictionary<string, object> parameters)
        {
            base.Initialize(parameters);

            // When the amount parameter is missing, the field keeps whatever value it already
            // held.
            if (parameters.ContainsKey(AMOUNT_TO_GIVE_PARAMETER))
            {
                m_AmountOfFame = (int)parameters[AMOUNT_TO_GIVE_PARAMETER];
            }

            if (parameters.ContainsKey(PREVIOUS_LEVEL_PARAMETER))
            {
                m_PreviousLevel = (int)parameters[PREVIOUS_LEVEL_PARAMETER];
            }
            else
            {
                // When no previous level is given, the rank at Initialize time is used.
                m_PreviousLevel = FameManager.Instance.CurrentRank.RankNumber;
            }
        }

        public override void OnBegin()
        {
            base.OnBegin();

            if (m_AmountOfFame > 0)
            {
                // Hide the button prompt until we finish the payoff state
                if (m_FamePayoffContext.FTUXState == Dressup.Requests.RequestData.eFTUXState.BASICS)
                {
                    TopBarManager.Instance.CanShowGiftHint = false;
                }

                Vector3 spawnPosition = m_SpawnPosition.position;
                // The wide spawn point wins whenever it is active in the hierarchy.
                if (m_SpawnPositionWide.gameObject.activeInHierarchy)
                {
                    spawnPosition = m_SpawnPositionWide.position;
                }
                // Lowers z by one unit from the spawn point's depth.
                spawnPosition.z--;
                TopBarManager.Instance.AddFameWithParticles(m_AmountOfFame, m_PreviousLevel, spawnPosition, OnDone);
                // From here on, skipping changes nothing and the particle callback finishes the
                // state.
                m_HasStartedGivingHearts = true;
            }
            else
            {
                OnDone();
            }
        }

        public override void SkipState()
        {
            // Only skip if we haven't spawned in the hearts yet
            if (!m_HasStartedGivingHearts)
            {
                if (FameManager.Instance.HasPayoff)
                {
                    TopBarManager.Instance.PlayGiftPulse();
                }

                TopBarManager.Instance.RefreshFameDisplay();
            }
        }

        public override string GetNextStateId()
        {
            return eFamePayoffStateId.PAYOFF_FTUX_STATE;
        }

        void OnDone()
        {
            m_IsDone = true;
        }
    }
}
