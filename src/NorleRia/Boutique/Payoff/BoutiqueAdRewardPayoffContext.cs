namespace NorleRia.Boutique.Payoff
{
    /// <summary>
    /// The payoff context of a watched ad's reward: its gift comes out of the top bar's ad button
    /// instead of its gift (see GiftInState).
    /// </summary>
    public class BoutiqueAdRewardPayoffContext : BaseBoutiquePayoffContext
    {
    }
}
