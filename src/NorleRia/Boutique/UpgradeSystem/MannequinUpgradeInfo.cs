namespace NorleRia.Boutique.UpgradeSystem
{
    /// <summary>
    /// Mannequin upgrade info: a mannequin's look is its clothes, which come from the fame's
    /// clothing rewards, so an info only tells the two looks apart.
    /// </summary>
    [System.Serializable]
    public class MannequinUpgradeInfo : UpgradeInfo
    {
    }
}
