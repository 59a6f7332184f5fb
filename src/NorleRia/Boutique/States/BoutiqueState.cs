using NorleRia.Flow;

namespace NorleRia.Boutique
{
    /// <summary>
    /// Base FlowState of the boutique's states: its id and the id of the state after it are set in
    /// the scene.
    /// </summary>
    public class BoutiqueState : FlowState
    {
        #region Fields

        [TypeSafeEnum(typeof(eBoutiqueStateId))]
        public string m_BoutiqueStateId;

        [TypeSafeEnum(typeof(eBoutiqueStateId))]
        public string m_NextBoutiqueStateId;

        /// <summary>
        /// The boutique's context, shared by its states.
        /// </summary>
        protected BoutiqueContext m_BoutiqueContext;

        #endregion

        #region State overrides

        public override void AssignContext(Context context)
        {
            base.AssignContext(context);
            m_BoutiqueContext = (BoutiqueContext)context;
            StateId = m_BoutiqueStateId;
        }

        public override string GetNextStateId()
        {
            return m_NextBoutiqueStateId;
        }

        #endregion
    }
}
