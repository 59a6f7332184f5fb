/*
 * Closes the generic MaterialUpgrade over MaterialUpgradeInfo as a concrete class.
 */
namespace NorleRia.Boutique.UpgradeSystem
{
    public class MaterialUpgrade : MaterialUpgrade<MaterialUpgradeInfo>
    {
    }
}
