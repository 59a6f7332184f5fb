namespace NorleRia.Rewards
{
    /// <summary>
    /// Holder of the names of the rewards the fame ranks give; the ranks' data file and the
    /// boutique's upgrades name them.
    /// </summary>
    public class eRewardId : TypeSafeEnum
    {
        public static readonly eRewardId WALL = new eRewardId();
        public static readonly eRewardId FLOOR = new eRewardId();
        public static readonly eRewardId MANNEQUIN = new eRewardId();

        public static implicit operator string(eRewardId typeSafeEnum)
        {
            return typeSafeEnum.Value;
        }
    }
}
