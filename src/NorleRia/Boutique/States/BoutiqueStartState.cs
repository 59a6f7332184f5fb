using NorleRia.FameSystem;

namespace NorleRia.Boutique
{
    /// <summary>
    /// The boutique's first state: the flow goes on at once to the state after it.
    /// </summary>
    public class BoutiqueStartState : BoutiqueState
    {
        #region State overrides

        public override void OnBegin()
        {
            base.OnBegin();
            m_IsDone = true;
        }

        /// <summary>
        /// A completed request brought back to the boutique is posted first; then a pending fame
        /// payoff runs before the new clients.
        /// </summary>
        public override string GetNextStateId()
        {
            if (m_BoutiqueContext.CompletedRequest != null)
            {
                return eBoutiqueStateId.PAYOFF_SOCIAL_POST_STATE;
            }
            return FameManager.Instance.HasPayoff ? eBoutiqueStateId.PAYOFF_POPUP_STATE : base.GetNextStateId();
        }

        #endregion
    }
}
