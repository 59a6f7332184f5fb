using System;
using UnityEngine;

namespace NorleRia.Rewards
{
    /// <summary>
    /// The reward a fame rank gives, as the ranks' data file holds it; the boutique's upgrade with
    /// the same ID pays it off.
    /// </summary>
    [Serializable]
    public class BaseRewardData
    {
        #region Fields

        [SerializeField]
        [TypeSafeEnum(typeof(eRewardId))]
        private string m_ID;

        #endregion

        #region Properties

        public string ID
        {
            get { return m_ID; }
        }

        #endregion
    }
}
