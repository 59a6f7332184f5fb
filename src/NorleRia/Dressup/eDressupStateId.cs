namespace NorleRia.Dressup
{
    /// <summary>
    /// Type-safe set of the dress-up's state IDs. An ID converts to the string a state
    /// is found by.
    /// </summary>
    public class eDressupStateId : TypeSafeEnum
    {
        public static readonly eDressupStateId PAYOFF_STATE = new eDressupStateId();

        public static implicit operator string(eDressupStateId typeSafeEnum)
        {
            return typeSafeEnum.Value;
        }
    }
}
