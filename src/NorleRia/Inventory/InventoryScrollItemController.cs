/*
 * A scroll controller that puts clothing on and takes it off a character part cache, which
 * DressUpView assigns. It also tracks the clothing category currently shown.
 */
using NorleRia.Dressup;
using NorleRia.Dressup.Body;
using NorleRia.Dressup.Clothing;


namespace NorleRia.Inventory
{
    public class InventoryScrollItemController : ScrollItemController
    {
        public CharacterPartCache Character { get; set; }
        public eClothingCategory CurrentCategory { get; set; }

        public void Reset()
        {
            ResetScrollController();
            ClearScrollController();
        }

        public void AttachClothing(ClothingData data)
        {
            CharacterDressUp.Instance.PutOnClothing(Character, data);
        }

        public void RemoveClothing(eClothingCategory category)
        {
            CharacterDressUp.Instance.RemoveClothingPiece(Character, category);
        }

        public bool IsWearingClothing(eClothingCategory category, ClothingData data)
        {
            ClothingData cData;
            if (Character.CharacterClothing.TryGetValue(category, out cData))
            {
                // The object casts make this a reference comparison, so it is true only when the
                // worn entry is this exact instance.
                return (object)cData == (object)data;
            }
            return false;
        }
    }
}
