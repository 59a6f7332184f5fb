using System.Collections.Generic;
using NorleRia.Dressup.Clothing;

namespace NorleRia.Inventory
{
    /// <summary>
    /// The entry of the inventory's scroll list that holds one shelf.
    /// </summary>
    public class InventoryScrollDataItem : ScrollDataItem
    {
        #region Fields

        private InventoryShelf m_Shelf;

        #endregion

        #region Properties

        /// <summary>
        /// How many items the shelf holds.
        /// </summary>
        public int ContainerCount
        {
            get { return m_Shelf.SlotCount; }
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Takes the shelf in as the entry's shown object.
        /// </summary>
        public void Initialize(InventoryShelf shelf)
        {
            m_Shelf = shelf;
            shelf.transform.SetParent(transform, false);
        }

        /// <summary>
        /// Puts the items on the shelf, the shelfIndex-th of the list.
        /// </summary>
        public void SetInventoryItems(int shelfIndex, List<ClothingData> items)
        {
            name = "InventoryDataItem" + shelfIndex;
            m_Shelf.SetItems(items);
        }

        public List<string> GetInventoryItemIds()
        {
            return m_Shelf.Items.ConvertAll(x => x.ID);
        }

        /// <summary>
        /// Empties the shelf, for the entry to go back to the pool.
        /// </summary>
        public void Clean()
        {
            m_Shelf.SetItems(new List<ClothingData>());
        }

        #endregion
    }
}
