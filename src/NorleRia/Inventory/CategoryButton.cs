using System.Collections.Generic;
using NorleRia.Dressup;
using NorleRia.Utilities;
using TelraTia.Extensions;
using UnityEngine;

namespace NorleRia.Inventory
{
    /// <summary>
    /// The button of a clothing category: its icon, in the category's colours. Its observers learn
    /// when it fires.
    /// </summary>
    public class CategoryButton : ButtonComponent
    {
        #region Constants

        private const string ICON_SPRITE_FORMAT = "IconType_{0}";

        #endregion

        #region Fields

        [SerializeField]
        private AtlasSprite m_Icon;

        private eClothingCategory m_ClothingCategory = eClothingCategory.NONE;

        private bool m_IsRequestButton;

        #endregion

        #region Properties

        public eClothingCategory ClothingCategory
        {
            get { return m_ClothingCategory; }
        }

        /// <summary>
        /// Whether the button is a request's hard requirement icon rather than one of the
        /// inventory's categories.
        /// </summary>
        public bool IsRequestButton
        {
            get { return m_IsRequestButton; }
        }

        #endregion

        #region Public methods

        /// <summary>
        /// The button of a whole category, with the category's own icon.
        /// </summary>
        public void Initialize(eClothingCategory category, bool isRequestButton)
        {
            Initialize(category, category.Value, isRequestButton);
        }

        /// <summary>
        /// Shows the icon of the subcategory and colours the button's sprites for the category.
        /// </summary>
        public void Initialize(eClothingCategory category, string subCategory, bool isRequestButton)
        {
            m_ClothingCategory = category;
            m_IsRequestButton = isRequestButton;
            m_Icon.SwitchSprite(string.Format(ICON_SPRITE_FORMAT, subCategory.EnumToAssetName()));
            List<AtlasSprite> sprites = new List<AtlasSprite>();
            GetComponentsInChildren<AtlasSprite>(true, sprites);
            ColorRampClothingCategory.SetButtonColour(sprites, category);
        }

        #endregion
    }
}
