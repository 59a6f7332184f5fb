/*
 * Names the five clothing creator steps as static instances of a type-safe enum, and turns a
 * string into the matching instance through the base class's ImplicitOperator; states use these as
 * their own and neighbouring step IDs.
 */
namespace NorleRia.Dressup.Clothing.ClothingCreator
{
    public class eClothingCreatorStateId : TypeSafeEnum
    {
        public static implicit operator eClothingCreatorStateId(string value)
        {
            return ImplicitOperator(value) as eClothingCreatorStateId;
        }

        public static readonly eClothingCreatorStateId NAMING_STATE = new eClothingCreatorStateId();
        public static readonly eClothingCreatorStateId PART_SELECTION_STATE = new eClothingCreatorStateId();
        public static readonly eClothingCreatorStateId FABRIC_SELECTION_STATE = new eClothingCreatorStateId();
        public static readonly eClothingCreatorStateId STICKER_SELECTION_STATE = new eClothingCreatorStateId();
        public static readonly eClothingCreatorStateId RESET_STATE = new eClothingCreatorStateId();
    }
}
