using NorleRia.Boutique.Payoff;
using NorleRia.FameSystem;
using UnityEngine;

namespace NorleRia.Boutique
{
    /// <summary>
    /// The fame reaches the next payoff reward: the overlay shows and the gift payoff runs, from
    /// the gift coming in to its popup closing; then the reward is paid off in the state after
    /// this one. Without a reward reached, the flow goes to the remaining fame at once.
    /// </summary>
    public class BoutiquePayoffPopupState : BoutiqueState
    {
        #region Fields

        [SerializeField]
        private BaseBoutiquePayoffContext m_PayoffContext;

        #endregion

        #region State overrides

        public override void OnBegin()
        {
            base.OnBegin();
            if (!FameManager.Instance.HasRewardPayoff)
            {
                m_IsDone = true;
                return;
            }

            m_BoutiqueContext.GetNextUpgrade();
            m_BoutiqueContext.PayoffOverlay.Show();
            m_PayoffContext.StartFlow();
        }

        public override void UpdateState()
        {
            base.UpdateState();
            m_IsDone = m_PayoffContext.IsFlowDone;
        }

        public override string GetNextStateId()
        {
            return FameManager.Instance.HasRewardPayoff ? base.GetNextStateId() : eBoutiqueStateId.PAYOFF_REMAINING_FAME_STATE;
        }

        #endregion
    }
}
