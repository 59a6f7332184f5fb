using NorleRia.Dressup;
using NorleRia.Purchasing;
using UnityEngine;

namespace NorleRia.Inventory
{
    /// <summary>
    /// Keeps the inventory's scroll list of shelves for the shown category up to date.
    /// </summary>
    public class InventoryItemManager : MonoBehaviour
    {
        #region Fields

        /// <summary>
        /// The list of the shelves.
        /// </summary>
        public ScrollData m_ScrollData = null;

        private eClothingCategory m_Category = eClothingCategory.NONE;

        #endregion

        #region Public methods

        /// <summary>
        /// The list shows the shelves of that category.
        /// </summary>
        public void Init(eClothingCategory category)
        {
            m_Category = category;
        }

        /// <summary>
        /// Lays the shelves out from the start and marks their locked items.
        /// </summary>
        public void CallRefresh()
        {
            m_ScrollData.RefreshComponentList();
            bool isCategoryLocked = !StoreUtilities.IsUnlocked(m_Category);
            foreach (ScrollDataItem item in m_ScrollData.ComponentList)
            {
                item.GetComponentInChildren<InventoryShelf>().Refresh(isCategoryLocked);
            }
        }

        #endregion
    }
}
