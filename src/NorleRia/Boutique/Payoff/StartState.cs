using NorleRia.Flow;
using UnityEngine;

namespace NorleRia.Boutique.Payoff
{
    /// <summary>
    /// Start FlowState for the boutique payoff flow
    /// </summary>
    public class StartState : BoutiquePayoffState
    {
        public override void OnBegin()
        {
            base.OnBegin();
            // Start visuals are applied before the state is marked done, so the next state begins
            // with them in place.
            m_BoutiquePayoffContext.SetStartVisuals();

            m_IsDone = true;
        }
    }
}
