namespace NorleRia.Boutique.UpgradeSystem
{
    /// <summary>
    /// Clothes upgrade.
    /// </summary>
    public class ClothesUpgrade : ClothesUpgrade<ClothesUpgradeInfo>
    {
    }
}
