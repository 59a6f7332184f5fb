using NorleRia.Flow;
using UnityEngine;

namespace NorleRia.Boutique.Payoff
{
    /// <summary>
    /// FlowState for the scroll and scale step of the payoff flow,
    /// completes as soon as it begins
    /// </summary>
    public class ScrollAndScaleState : BoutiquePayoffState
    {
        private Vector3 m_TargetScreenPosition;

        public override void OnBegin()
        {
            base.OnBegin();

            // Marks itself done on its first call, so the flow moves on at once.
            m_IsDone = true;
        }
    }
}
