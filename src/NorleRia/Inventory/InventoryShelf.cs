using System.Collections.Generic;
using NorleRia.Dressup;
using NorleRia.Dressup.Clothing;
using NorleRia.FameSystem;
using UnityEngine;

namespace NorleRia.Inventory
{
    /// <summary>
    /// One shelf of the inventory: a slot per item, each a button with a mark shown while its item
    /// is locked, and its id shown when the debug menu asks for it. Tapping an item puts it on the character, or takes it off when it is worn; a
    /// locked item stays off.
    /// </summary>
    public class InventoryShelf : MonoBehaviour
    {
        #region Fields

        [SerializeField]
        private List<UIButton> m_Slots = new List<UIButton>();

        /// <summary>
        /// The locked marks, one per slot.
        /// </summary>
        [SerializeField]
        private List<GameObject> m_LockedMarks = new List<GameObject>();

        /// <summary>
        /// The labels of the items' ids, one per slot, shown while the debug menu asks for them.
        /// </summary>
        [SerializeField]
        private List<TextMesh> m_ItemNames = new List<TextMesh>();

        private List<ClothingData> m_Items = new List<ClothingData>();

        private bool m_IsCategoryLocked;

        #endregion

        #region Properties

        /// <summary>
        /// The scroller whose character the items are put on.
        /// </summary>
        public InventoryScrollItemController ScrollController { get; set; }

        public int SlotCount
        {
            get { return m_Slots.Count; }
        }

        public List<ClothingData> Items
        {
            get { return m_Items; }
        }

        #endregion

        #region Unity methods

        private void Awake()
        {
            for (int i = 0; i < m_Slots.Count; i++)
            {
                int slot = i;
                m_Slots[i].ButtonFiredResponse += () => OnSlotTapped(slot);
            }
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Puts the items in the slots, in order; the slots left over are hidden.
        /// </summary>
        public void SetItems(List<ClothingData> items)
        {
            m_Items = items;
            for (int i = 0; i < m_Slots.Count; i++)
            {
                m_Slots[i].gameObject.SetActive(i < items.Count);
            }
            Refresh(m_IsCategoryLocked);
        }

        /// <summary>
        /// Marks the items locked: all of them while the store locks their category, otherwise
        /// those whose fame rank is not reached.
        /// </summary>
        public void Refresh(bool isCategoryLocked)
        {
            m_IsCategoryLocked = isCategoryLocked;
            for (int i = 0; i < m_LockedMarks.Count; i++)
            {
                m_LockedMarks[i].SetActive(i < m_Items.Count && IsLocked(m_Items[i]));
            }
            for (int i = 0; i < m_ItemNames.Count; i++)
            {
                m_ItemNames[i].gameObject.SetActive(InventoryContainer.DisplayClothingNames && i < m_Items.Count);
                m_ItemNames[i].text = i < m_Items.Count ? m_Items[i].ID : string.Empty;
            }
        }

        #endregion

        #region Private methods

        private bool IsLocked(ClothingData clothing)
        {
            int unlockLevel;
            return m_IsCategoryLocked || !FameManager.Instance.IsClothingUnlocked(clothing.ID, out unlockLevel);
        }

        private void OnSlotTapped(int slot)
        {
            ClothingData clothing = m_Items[slot];
            if (IsLocked(clothing))
            {
                GameEvents.Fire(DressupEvent.LockedTileTapped, clothing);
            }
            else if (ScrollController.IsWearingClothing(clothing.ClothingType, clothing))
            {
                ScrollController.RemoveClothing(clothing.ClothingType);
                GameEvents.Fire(DressupEvent.RemoveTileTapped, clothing);
            }
            else
            {
                ScrollController.AttachClothing(clothing);
                GameEvents.Fire(DressupEvent.UnlockedTileTapped, clothing);
            }
        }

        #endregion
    }
}
