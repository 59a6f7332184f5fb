/*
 * Closes the generic PurchaseableUpgrade over PurchaseableUpgradeInfo as a concrete type.
 */
namespace NorleRia.Boutique.UpgradeSystem
{
    public class PurchaseableUpgrade : PurchaseableUpgrade<PurchaseableUpgradeInfo>
    {

    }
}
