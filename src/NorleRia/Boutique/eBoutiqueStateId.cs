/*
 * Lists the boutique flow's states as a type-safe enum, where each static instance is one state.
 * The implicit conversions let a state stand where a string is expected, as in
 * BoutiqueContext.StartStateId. A string turns back into a state through the base class.
 */
namespace NorleRia.Boutique
{
    public class eBoutiqueStateId : TypeSafeEnum
    {
        public static readonly eBoutiqueStateId START_STATE = new eBoutiqueStateId();
        public static readonly eBoutiqueStateId PAYOFF_SOCIAL_POST_STATE = new eBoutiqueStateId();
        public static readonly eBoutiqueStateId PAYOFF_POPUP_STATE = new eBoutiqueStateId();
        public static readonly eBoutiqueStateId PAYOFF_REWARD_STATE = new eBoutiqueStateId();
        public static readonly eBoutiqueStateId PAYOFF_CLOTHING_HELLO_KITY_STATE = new eBoutiqueStateId();
        public static readonly eBoutiqueStateId PAYOFF_REMAINING_FAME_STATE = new eBoutiqueStateId();
        public static readonly eBoutiqueStateId PAYOFF_AD_REWARD_STATE = new eBoutiqueStateId();
        public static readonly eBoutiqueStateId PAYOFF_PURCHASE_STATE = new eBoutiqueStateId();
        public static readonly eBoutiqueStateId FTUX_CLIENT_STATE = new eBoutiqueStateId();
        public static readonly eBoutiqueStateId NEW_CLIENT_STATE = new eBoutiqueStateId();
        public static readonly eBoutiqueStateId RATE_THIS_APP_STATE = new eBoutiqueStateId();
        public static readonly eBoutiqueStateId MARKETING_STATE = new eBoutiqueStateId();
        public static readonly eBoutiqueStateId IDLE_STATE = new eBoutiqueStateId();

        public eBoutiqueStateId()
        {
        }
        
        public static implicit operator eBoutiqueStateId(string value)
        {
            return CastedImplicitOperator<eBoutiqueStateId>(value);
        }

        public static implicit operator string(eBoutiqueStateId typeSafeEnum)
        {
            // Reads Value on the instance, so a null state throws here.
            return typeSafeEnum.Value;
        }
    }
}
