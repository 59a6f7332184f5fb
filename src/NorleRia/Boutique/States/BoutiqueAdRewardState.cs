using NorleRia.Boutique.Payoff;
using UnityEngine;

namespace NorleRia.Boutique
{
    /// <summary>
    /// The payoff of a watched ad, whose reward is already earned: the overlay shows and the ad
    /// reward's gift payoff runs, its gift coming out of the top bar's ad button, until its popup
    /// closes.
    /// </summary>
    public class BoutiqueAdRewardState : BoutiqueState
    {
        #region Fields

        [SerializeField]
        private BoutiqueAdRewardPayoffContext m_PayoffContext;

        #endregion

        #region State overrides

        public override void OnBegin()
        {
            base.OnBegin();
            m_BoutiqueContext.DidAdPayoff = true;
            m_BoutiqueContext.PayoffOverlay.Show();
            m_PayoffContext.StartFlow();
        }

        public override void UpdateState()
        {
            base.UpdateState();
            m_IsDone = m_PayoffContext.IsFlowDone;
        }

        #endregion
    }
}
