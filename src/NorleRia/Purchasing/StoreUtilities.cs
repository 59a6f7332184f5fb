using System;
using System.Collections.Generic;
using NorleRia.Dressup;
using TelraTia.UnityIAP;
using TelraTia.UnityIAP.Products;
using UnityEngine;

namespace NorleRia.Purchasing
{
    /// <summary>
    /// Which clothing categories the store's pack locks, and whether the player has bought it.
    /// </summary>
    public static class StoreUtilities
    {
        #region Constants

        private const string LOCKED_CATEGORIES_RESOURCE_PATH = "Store/LockedCategories";

        #endregion

        #region Types

        /// <summary>
        /// How the debug menu sets the pack's categories: as the store has them, or locked. No state
        /// unlocks what is not bought.
        /// </summary>
        public enum eLockState
        {
            DEFAULT,
            LOCKED,
        }

        /// <summary>
        /// The locked categories' data file: the pack's product and the categories it unlocks.
        /// </summary>
        [Serializable]
        private class LockedCategoriesFile
        {
            public string m_ProductID;
            public List<string> m_Categories = new List<string>();
        }

        #endregion

        #region Fields

        private static LockedCategoriesFile s_File;

        #endregion

        #region Properties

        /// <summary>
        /// Debug: LOCKED keeps the pack's categories locked even once bought.
        /// </summary>
        public static eLockState Debug_LockState { get; set; }

        private static LockedCategoriesFile File
        {
            get
            {
                if (s_File == null)
                {
                    TextAsset file = Resources.Load<TextAsset>(LOCKED_CATEGORIES_RESOURCE_PATH);
                    s_File = (file != null ? JsonUtility.FromJson<LockedCategoriesFile>(file.text) : null) ?? new LockedCategoriesFile();
                }
                return s_File;
            }
        }

        #endregion

        #region Public methods

        /// <summary>
        /// True for a category that stays locked until the pack is bought.
        /// </summary>
        public static bool IsLockable(eClothingCategory category)
        {
            return File.m_Categories.Contains(category);
        }

        /// <summary>
        /// True for a category the pack does not lock, or once the billing service holds a receipt
        /// for the pack.
        /// </summary>
        public static bool IsUnlocked(eClothingCategory category)
        {
            if (!IsLockable(category))
            {
                return true;
            }

            StoreProduct product = Store.Instance.GetProduct(File.m_ProductID);
            return Debug_LockState == eLockState.DEFAULT && product != null && product.HasReceipt;
        }

        #endregion
    }
}
