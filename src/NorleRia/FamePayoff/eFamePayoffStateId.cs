/*
 * Lists the IDs that the fame payoff's states are set to, and converts between an ID and the
 * string it is stored and compared as.
 */
namespace NorleRia.FamePayoff
{
    /// <summary>
    /// Type-safe set of the fame payoff's state IDs, set on the states in the scene.
    /// </summary>
    public class eFamePayoffStateId : TypeSafeEnum
    {
        public static readonly eFamePayoffStateId IDLE_STATE = new eFamePayoffStateId();
        public static readonly eFamePayoffStateId PAYOFF_START_PARTICLE = new eFamePayoffStateId();
        public static readonly eFamePayoffStateId PAYOFF_NUMBER_SCREENSHOT = new eFamePayoffStateId();
        public static readonly eFamePayoffStateId PAYOFF_TYPE_TEXT = new eFamePayoffStateId();
        public static readonly eFamePayoffStateId PAYOFF_HASHTAG = new eFamePayoffStateId();
        public static readonly eFamePayoffStateId PAYOFF_HASHTAG_BOUNCE_IN = new eFamePayoffStateId();
        public static readonly eFamePayoffStateId PAYOFF_HASHTAG_MOVE = new eFamePayoffStateId();
        public static readonly eFamePayoffStateId PAYOFF_FAME_PARTICLE = new eFamePayoffStateId();
        public static readonly eFamePayoffStateId PAYOFF_FTUX_STATE = new eFamePayoffStateId();

        /// <summary>
        /// Lets a string, such as a state's m_FamePayoffStateId field, be turned back into its ID.
        /// </summary>
        public static implicit operator eFamePayoffStateId(string value)
        {
            return CastedImplicitOperator<eFamePayoffStateId>(value);
        }

        /// <summary>
        /// Lets an ID stand where a string is wanted, as when TypeTextState's GetNextStateId
        /// returns PAYOFF_HASHTAG.
        /// </summary>
        public static implicit operator string(eFamePayoffStateId typeSafeEnum)
        {
            return typeSafeEnum.Value;
        }
    }
}
