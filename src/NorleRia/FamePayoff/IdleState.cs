/*
 * Completes as soon as it begins and always names PAYOFF_START_PARTICLE as the next state.
 */
namespace NorleRia.FamePayoff
{
    public class IdleState : FamePayoffState
    {
        public override void OnBegin()
        {
            m_IsDone = true;
        }

        public override string GetNextStateId()
        {
            return eFamePayoffStateId.PAYOFF_START_PARTICLE;
        }
    }
}
