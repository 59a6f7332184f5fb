using System;
using System.Collections.Generic;
using NorleRia.Rewards;
using UnityEngine;

namespace NorleRia.FameSystem
{
    /// <summary>
    /// A fame rank of the ranks' data file: the total fame that reaches it, the reward it gives and
    /// the clothing it unlocks.
    /// </summary>
    [Serializable]
    public class FameRank
    {
        #region Fields

        [SerializeField]
        private int m_Fame;
        [SerializeField]
        private BaseRewardData m_Reward;
        [SerializeField]
        private List<string> m_Clothing = new List<string>();
        /// <summary>
        /// The reward when it is clothes, in place of m_Reward.
        /// </summary>
        [SerializeField]
        private ClothingRewardData m_ClothingReward;

        #endregion

        #region Properties

        /// <summary>
        /// The rank's place in the data file; rank 0 is the start and gives no reward.
        /// </summary>
        public int RankNumber { get; set; }

        public int Fame
        {
            get { return m_Fame; }
        }

        public BaseRewardData Reward
        {
            get { return m_ClothingReward != null ? m_ClothingReward : m_Reward; }
        }

        /// <summary>
        /// The ids of the clothing that stays locked until the rank is paid off.
        /// </summary>
        public List<string> Clothing
        {
            get { return m_Clothing; }
        }

        #endregion
    }
}
