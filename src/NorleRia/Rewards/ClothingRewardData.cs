using System;
using System.Collections.Generic;
using NorleRia.Dressup.Clothing;
using UnityEngine;

namespace NorleRia.Rewards
{
    /// <summary>
    /// A reward of clothes: the boutique's mannequin wears them once it is paid off.
    /// </summary>
    [Serializable]
    public class ClothingRewardData : BaseRewardData
    {
        #region Fields

        [SerializeField]
        private List<ClothingWrapper> m_Clothes = new List<ClothingWrapper>();

        #endregion

        #region Properties

        public List<ClothingWrapper> Clothes
        {
            get { return m_Clothes; }
        }

        #endregion
    }
}
