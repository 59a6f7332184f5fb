using NorleRia.Flow;
using UnityEngine;

namespace NorleRia.Boutique.Payoff
{
    /// <summary>
    /// Base FlowState for the boutique payoff states
    /// </summary>
    public class BoutiquePayoffState : FlowState
    {
        /// <summary>
        /// Boutique payoff state ID
        /// </summary>
        [TypeSafeEnum(typeof(eBoutiquePayoffStateId))]
        public string m_BoutiquePayoffStateId;

        /// <summary>
        /// Next boutique payoff state ID
        /// </summary>
        [TypeSafeEnum(typeof(eBoutiquePayoffStateId))]
        public string m_NextBoutiquePayoffStateId;

        /// <summary>
        /// Reference to the bouitque payoff context
        /// So it can be shared among all states
        /// </summary>
        protected BaseBoutiquePayoffContext m_BoutiquePayoffContext;

        public override void AssignContext(Context context)
        {
            base.AssignContext(context);
            // The cast throws unless the flow supplies a BaseBoutiquePayoffContext, which every
            // payoff state requires.
            m_BoutiquePayoffContext = (BaseBoutiquePayoffContext)context;
            // The state's id comes from the serialized field, so the flow can find it by that id.
            StateId = m_BoutiquePayoffStateId;
        }

        public override string GetNextStateId()
        {
            // Subclasses may override this or change the field at runtime, as PopupState does.
            return m_NextBoutiquePayoffStateId;
        }
    }
}
