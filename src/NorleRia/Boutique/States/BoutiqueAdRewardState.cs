using UnityEngine;

namespace NorleRia.Boutique
{
    /// <summary>
    /// The payoff of a watched ad, whose reward is already earned: the payoff overlay shows for a
    /// while, then hides, and the flow goes back to the state after it.
    /// </summary>
    public class BoutiqueAdRewardState : BoutiqueState
    {
        #region Fields

        [SerializeField]
        private float m_ShowTime = 1.5f;

        private float m_Time;

        #endregion

        #region State overrides

        public override void OnBegin()
        {
            base.OnBegin();
            m_BoutiqueContext.DidAdPayoff = true;
            m_BoutiqueContext.PayoffOverlay.Show();
            m_Time = 0f;
        }

        public override void UpdateState()
        {
            base.UpdateState();
            m_Time += Time.deltaTime;
            if (m_Time >= m_ShowTime && m_BoutiqueContext.PayoffOverlay.CurrentState == PayoffOverlay.eState.SHOWN)
            {
                m_BoutiqueContext.PayoffOverlay.Hide(false, () => m_IsDone = true);
            }
        }

        #endregion
    }
}
