using System.Collections.Generic;
using NorleRia.Dressup;
using NorleRia.Utilities;
using TelraTia.Extensions;
using UnityEngine;

namespace NorleRia.Inventory
{
    /// <summary>
    /// The button of a clothing category: its icon, in the category's colours.
    /// </summary>
    public class CategoryButton : MonoBehaviour
    {
        #region Constants

        private const string ICON_SPRITE_FORMAT = "IconType_{0}";

        #endregion

        #region Fields

        [SerializeField]
        private AlriLix m_Icon;

        #endregion

        #region Public methods

        /// <summary>
        /// Shows the icon of the subcategory and colours the button's sprites for the category.
        /// </summary>
        public void Initialize(eClothingCategory category, string subCategory, bool isRequestButton)
        {
            m_Icon.SwitchSprite(string.Format(ICON_SPRITE_FORMAT, subCategory.EnumToAssetName()));
            List<AlriLix> sprites = new List<AlriLix>();
            GetComponentsInChildren<AlriLix>(true, sprites);
            ColorRampClothingCategory.SetButtonColour(sprites, category);
        }

        #endregion
    }
}
