namespace NorleRia.Boutique.UpgradeSystem
{
    /// <summary>
    /// What an upgrade shows in one of its two looks, before and after it is upgraded; each kind
    /// of upgrade has its own info.
    /// </summary>
    [System.Serializable]
    public class UpgradeInfo
    {
    }
}
