/*
 * Fills a category's inventory scroller with shelves. It sorts the category's clothing into
 * groups, chunks the items into shelves of ContainerCount each, and holds each shelf in a pooled
 * data item. The first SetInventory call creates the pool and caches the scroll controller and the
 * sprites. Each later call resets the controller, recolours and retitles the header, and rebuilds
 * ScrollData.ComponentList. ReleaseInventory sends the data items back to the pool and passes the
 * ids of every item shown to ClearNewRewards.
 */
using TelraTia.Extensions;
using TelraTia.Patterns;
using TelraTia.Patterns.Pooling.Generic;
using NorleRia.AdRewards;
using NorleRia.Dressup;
using NorleRia.FameSystem;
using NorleRia.Inventory;
using NorleRia.Utilities;
using System.Collections.Generic;
using UnityEngine;

namespace NorleRia.Dressup.Clothing
{
    public class InventoryShelfBuilder : MonoBehaviour
    {
        /// <summary>
        /// Group keys for the special groups. Every other item is grouped under its main subtype
        /// string.
        /// </summary>
        const string SUBTYPE_NEW = "NEW";
        const string SUBTYPE_UNLOCKED = "UNLOCKED";
        const string SUBTYPE_LOCKED = "LOCKED";
        const string SUBTYPE_AD_REWARD = "AD_REWARD";

        [SerializeField]
        InventoryShelf m_ShelfPrefab = null;

        Pool<InventoryScrollDataItem> m_InventoryPool;
        InventoryScrollItemController m_ScrollController;
        List<AtlasSprite> m_AllSprites = new List<AtlasSprite>();

        [SerializeField]
        InventoryItemManager m_ItemManager = null;
        [SerializeField]
        private BoundedText m_HeaderText = null;
        [SerializeField]
        private AtlasSprite m_HeaderIcon = null;

        [SerializeField]
        private Transform m_PoolAnchor = null;

        ScrollData ScrollData { get { return m_ItemManager.m_ScrollData; } }

        /// <summary>
        /// Always holds a data item taken from the pool but not yet placed, so its ContainerCount
        /// can set the shelf size before any shelf is built.
        /// </summary>
        InventoryScrollDataItem m_TempDataItem;

        public void SetInventory(eClothingCategory category)
        {
            // The pool is created before m_ScrollController is assigned. Its factory runs only on
            // Get, which happens further down, so every new shelf still gets the controller.
            if (m_InventoryPool == null)
            {
                m_InventoryPool = new Pool<InventoryScrollDataItem>(CreateDataItem);
                m_ScrollController = GetComponentInChildren<InventoryScrollItemController>();
                gameObject.GetComponentsInChildren<AtlasSprite>(true, m_AllSprites);
            }

            m_ScrollController.Reset();
            m_ScrollController.CurrentCategory = category;

            ColorRampClothingCategory.SetButtonColour(m_AllSprites, category);

            var localizedString = LocalizationManager.Instance.GetLocalizedString(eClothingCategory.GetLocalizedKey(category.Value));
            m_HeaderText.UpdateText(localizedString.ToUpper());
            m_HeaderIcon.SwitchSprite(string.Format("IconType_{0}", category.Value.EnumToAssetName()));

            var sortedClothing = new Dictionary<string, List<ClothingData>>();
            var orderedSubtypes = SortClothingData(Singleton<CatalogueManager>.Instance.GetClothing(category, true), ref sortedClothing);

            var tempList = new List<ClothingData>();
            this.ScrollData.ComponentList.Clear();
            m_TempDataItem = m_InventoryPool.Get();
            var count = 0;
            // Items flow into shelves without a flush between groups, so one shelf can hold the
            // tail of one group and the head of the next.
            for (int i = 0; i < orderedSubtypes.Count; i++)
            {
                var subtypeList = sortedClothing[orderedSubtypes[i]];
                for (int x = 0; x < subtypeList.Count; x++)
                {
                    tempList.Add(subtypeList[x]);
                    // With ContainerCount 4 and 10 items this builds shelves of 4, 4 and 2. The
                    // last 2 come from the remainder check below.
                    if (tempList.Count == m_TempDataItem.ContainerCount)
                    {
                        AddDataItem(count, tempList);
                        count++;
                        tempList = new List<ClothingData>();
                    }
                }
            }
            
            if(tempList.Count != 0) 
            {
                AddDataItem(count, tempList);
                count++;
                tempList = new List<ClothingData>();
            }

            // AddDataItem always takes one more item than it fills, so that spare one goes back to
            // the pool here.
            m_TempDataItem.transform.SetParent(m_PoolAnchor, false);
            m_TempDataItem.Clean();
            m_InventoryPool.Release(m_TempDataItem);
            m_TempDataItem = null;
            m_ScrollController.ScrollData = this.ScrollData;
            m_ItemManager.Init(category);
            m_ItemManager.CallRefresh();
        }

        public void ReleaseInventory()
        {
            if (m_ScrollController != null)
            {
                m_ScrollController.ClearScrollController();
            }

            var itemIds = new HashSet<string>();
            // Every component is moved under the pool anchor. Only InventoryScrollDataItem ones
            // are cleaned, released and have their ids collected.
            for (int i = 0; i < this.ScrollData.ComponentList.Count; i++)
            {
                this.ScrollData.ComponentList[i].transform.SetParent(m_PoolAnchor, false);
                var controller = this.ScrollData.ComponentList[i] as InventoryScrollDataItem;
                if (controller != null)
                {
                    itemIds.UnionWith(controller.GetInventoryItemIds());
                    controller.Clean();
                    m_InventoryPool.Release(controller);
                }
            }
            this.ScrollData.ComponentList.Clear();

            // Ids are cleared only after the list is emptied, using every item that was on the
            // shelves.
            ProgressManager.Instance.ClearNewRewards(itemIds);
        }

        /// <summary>
        /// Pool factory. Each pooled data item wraps a fresh shelf instance, with Unity's "(Clone)"
        /// suffix stripped from its name.
        /// </summary>
        public InventoryScrollDataItem CreateDataItem()
        {
            var inventoryShelf = Instantiate(m_ShelfPrefab, default(Vector3), default(Quaternion));
            inventoryShelf.name = inventoryShelf.name.Replace("(Clone)", string.Empty);
            inventoryShelf.ScrollController = m_ScrollController;

            var inventoryDataItem = new GameObject("InventoryDataItem").AddComponent<InventoryScrollDataItem>();
            inventoryDataItem.Initialize(inventoryShelf);

            return inventoryDataItem;
        }

        void AddDataItem(int shelfCount, List<ClothingData> scrollerItems)
        {
            // Commits the held item as a shelf, then takes the next one from the pool so
            // m_TempDataItem is never empty during the build.
            this.ScrollData.ComponentList.Add(m_TempDataItem);
            m_TempDataItem.transform.SetParent(this.ScrollData.transform, false);
            m_TempDataItem.ItemId = string.Empty;
            m_TempDataItem.SetInventoryItems(shelfCount, scrollerItems);
            m_TempDataItem = m_InventoryPool.Get();
        }

        /// <summary>
        /// Groups the clothing in place into sortedClothing and returns the order to show the
        /// groups in. The checks are tried in turn: locked, then new, then unlocked with a level
        /// above 0, then an unlocked ad reward, then the main subtype.
        /// </summary>
        List<string> SortClothingData(List<ClothingData> clothing, ref Dictionary<string, List<ClothingData>> sortedClothing)
        {
            var unlockedAdRewards = AdRewardManager.Instance.GetUnlockedAdRewards();
            var orderedKeys = new List<string>();
            var subtypeKey = string.Empty;
            int unlockLevel;
            for (int i = 0; i < clothing.Count; i++)
            {
                bool unlocked = FameManager.Instance.IsClothingUnlocked(clothing[i].ID, out unlockLevel);
                if (!unlocked)
                {
                    subtypeKey = SUBTYPE_LOCKED;
                }
                else if (ProgressManager.Instance.IsNewReward(clothing[i].ID))
                {
                    subtypeKey = SUBTYPE_NEW;
                }
                else if (unlockLevel > 0)
                {
                    subtypeKey = SUBTYPE_UNLOCKED;
                }
                else if (unlockedAdRewards.Contains(clothing[i].ID))
                {
                    subtypeKey = SUBTYPE_AD_REWARD;
                }
                else
                {
                    subtypeKey = clothing[i].GetMainSubtype();
                    // Only subtype groups are listed during the loop, each the first time it is
                    // seen. The special groups are placed afterwards.
                    if (!sortedClothing.ContainsKey(subtypeKey))
                    {
                        orderedKeys.Add(subtypeKey);
                    }
                }

                if (!sortedClothing.ContainsKey(subtypeKey))
                {
                    sortedClothing.Add(subtypeKey, new List<ClothingData>());
                }

                sortedClothing[subtypeKey].Add(clothing[i]);
            }

            // Subtype groups are ordered by their key strings, and each group's items by
            // ItemData.Compare.
            orderedKeys.Sort();
            for (int i = 0; i < orderedKeys.Count; i++)
            {
                sortedClothing[orderedKeys[i]].Sort(ItemData.Compare);
            }

            // If we have an unlocked ad reward, we project it to the front of the list
            if (sortedClothing.ContainsKey(SUBTYPE_AD_REWARD))
            {
                // The inserts at index 0 run in this order so that the final order is NEW,
                // UNLOCKED, AD_REWARD, then the subtypes, then LOCKED.
                orderedKeys.Insert(0, SUBTYPE_AD_REWARD);
                sortedClothing[SUBTYPE_AD_REWARD].Sort(ItemData.Compare);
            }

            // Same with recently unlocked items
            if (sortedClothing.ContainsKey(SUBTYPE_UNLOCKED))
            {
                orderedKeys.Insert(0, SUBTYPE_UNLOCKED);
                sortedClothing[SUBTYPE_UNLOCKED].Sort(DescendingUnlockLevelSorter);
            }

            // Always project new items to the very front.
            if (sortedClothing.ContainsKey(SUBTYPE_NEW))
            {
                orderedKeys.Insert(0, SUBTYPE_NEW);
                sortedClothing[SUBTYPE_NEW].Sort(ItemData.Compare);
            }

            // Always move locked items to the very back, ordered by unlock level
            if (sortedClothing.ContainsKey(SUBTYPE_LOCKED))
            {
                orderedKeys.Add(SUBTYPE_LOCKED);
                sortedClothing[SUBTYPE_LOCKED].Sort(AscendingUnlockLevelSorter);
            }

            return orderedKeys;
        }

        /// <summary>
        /// Lower unlock level first. Equal levels fall back to comparing the ID strings, so ties
        /// always land in the same order.
        /// </summary>
        static int AscendingUnlockLevelSorter(ClothingData x, ClothingData y)
        {
            int levelX = 0;
            int levelY = 0;

            FameManager.Instance.IsClothingUnlocked(x.ID, out levelX);
            FameManager.Instance.IsClothingUnlocked(y.ID, out levelY);

            if (levelX > levelY)
                return 1;

            if (levelX < levelY)
                return -1;

            return x.ID.CompareTo(y.ID);
        }

        /// <summary>
        /// Higher unlock level first, so the most recent unlock leads its group. Ties fall back to
        /// comparing the ID strings.
        /// </summary>
        static int DescendingUnlockLevelSorter(ClothingData x, ClothingData y)
        {
            int levelX = 0;
            int levelY = 0;

            FameManager.Instance.IsClothingUnlocked(x.ID, out levelX);
            FameManager.Instance.IsClothingUnlocked(y.ID, out levelY);

            if (levelX > levelY)
                return -1;

            if (levelX < levelY)
                return 1;

            return x.ID.CompareTo(y.ID);
        }

        bool IsItemLocked(ClothingData clothing)
        {
            return false;
        }
    }
}
