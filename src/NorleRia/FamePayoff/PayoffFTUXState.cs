namespace NorleRia.FamePayoff
{
    /// <summary>
    /// The payoff's last step, PAYOFF_FTUX_STATE: the context is done and hands input back.
    /// </summary>
    public class PayoffFTUXState : FamePayoffState
    {
        public override void OnBegin()
        {
            base.OnBegin();
            m_IsDone = true;
            m_FamePayoffContext.OnContextDone();
        }
    }
}
