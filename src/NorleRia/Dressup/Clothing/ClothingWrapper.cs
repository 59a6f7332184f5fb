using System;
using UnityEngine;

namespace NorleRia.Dressup.Clothing
{
    /// <summary>
    /// A piece of clothing as data names it: its category and its ID in the catalogue.
    /// </summary>
    [Serializable]
    public class ClothingWrapper
    {
        #region Fields

        [SerializeField]
        [TypeSafeEnum(typeof(eClothingCategory))]
        private string m_ClothingCategory;

        [SerializeField]
        private string m_ClothingId;

        #endregion

        #region Properties

        public eClothingCategory ClothingCategory
        {
            get { return m_ClothingCategory; }
        }

        public string ClothingId
        {
            get { return m_ClothingId; }
        }

        #endregion
    }
}
