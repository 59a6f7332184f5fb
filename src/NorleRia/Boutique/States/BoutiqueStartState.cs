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
        /// A pending fame payoff runs before the new clients.
        /// </summary>
        public override string GetNextStateId()
        {
            return FameManager.Instance.HasPayoff ? eBoutiqueStateId.PAYOFF_POPUP_STATE : base.GetNextStateId();
        }

        #endregion
    }
}
