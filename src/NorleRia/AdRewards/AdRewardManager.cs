using System.Collections.Generic;
using NorleRia.Dressup.Clothing;

namespace NorleRia.AdRewards
{
    /// <summary>
    /// Keeps the clothing that is earned by watching an ad.
    /// </summary>
    public class AdRewardManager : Singleton<AdRewardManager>
    {
        #region Fields

        /// <summary>
        /// The ids of the clothing given as ad rewards.
        /// </summary>
        private HashSet<string> m_AdRewardIds = new HashSet<string>();

        #endregion

        #region Public methods

        /// <summary>
        /// Takes out of the list the ad reward clothing, which is offered apart from the rest.
        /// </summary>
        public void Filter(List<ClothingData> clothing)
        {
            clothing.RemoveAll(x => m_AdRewardIds.Contains(x.ID));
        }

        #endregion
    }
}
