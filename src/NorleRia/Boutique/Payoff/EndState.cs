namespace NorleRia.Boutique.Payoff
{
    /// <summary>
    /// Final Flowstate for the boutique payoff flow
    /// </summary>
    public class EndState : BoutiquePayoffState
    {
        public override void OnBegin()
        {
            base.OnBegin();
            // Done at once. With a null next id, the flow goes no further from here.
            m_IsDone = true;
        }

        /// <summary>
        /// Always return null as this state
        /// waits for the FlowState that will trigger this to call end flow
        /// </summary>
        /// <returns></returns>
        public override string GetNextStateId()
        {
            return null;
        }
    }
}
