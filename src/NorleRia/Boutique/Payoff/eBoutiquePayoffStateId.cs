/*
 * Declares the payoff flow's state ids as static instances of a TypeSafeEnum subclass, with
 * implicit conversions to and from string so that ids can be passed where strings are used.
 */
namespace NorleRia.Boutique.Payoff
{
    /// <summary>
    /// Type-safe set of the boutique payoff's state IDs, in the order the gift payoff runs them.
    /// </summary>
    public class eBoutiquePayoffStateId : TypeSafeEnum
    {
        public static readonly eBoutiquePayoffStateId START_STATE = new eBoutiquePayoffStateId();
        public static readonly eBoutiquePayoffStateId GIFT_IN_STATE = new eBoutiquePayoffStateId();
        public static readonly eBoutiquePayoffStateId GIFT_TAP_STATE = new eBoutiquePayoffStateId();
        public static readonly eBoutiquePayoffStateId GIFT_BURST_STATE = new eBoutiquePayoffStateId();
        public static readonly eBoutiquePayoffStateId SCROLL_AND_SCALE_STATE = new eBoutiquePayoffStateId();
        public static readonly eBoutiquePayoffStateId POPUP_STATE = new eBoutiquePayoffStateId();
        public static readonly eBoutiquePayoffStateId END_STATE = new eBoutiquePayoffStateId();

        /// <summary>
        /// A string becomes the matching id through the base class's CastedImplicitOperator.
        /// </summary>
        public static implicit operator eBoutiquePayoffStateId(string value)
        {
            return CastedImplicitOperator<eBoutiquePayoffStateId>(value);
        }

        /// <summary>
        /// The string form is the instance's Value; a null id throws here because it is
        /// dereferenced.
        /// </summary>
        public static implicit operator string(eBoutiquePayoffStateId typeSafeEnum)
        {
            return typeSafeEnum.Value;
        }
    }
}
