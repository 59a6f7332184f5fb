namespace NorleRia.Boutique.UpgradeSystem
{
    /// <summary>
    /// Mannequin upgrade.
    /// </summary>
    public class MannequinUpgrade : MannequinUpgrade<MannequinUpgradeInfo>
    {
    }
}
