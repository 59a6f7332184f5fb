/*
 * Makes the generic item list a creatable asset holding FabricData items.
 */
namespace NorleRia.Dressup.Clothing.ClothingCreator
{
    using UnityEngine;

    [CreateAssetMenu(fileName = "FabricList", menuName = "ScriptableObjects/JALVIZA/Clothing Creator/Fabric List")]
    public class FabricDataList : ItemDataList<FabricData>
    {

    }
}
