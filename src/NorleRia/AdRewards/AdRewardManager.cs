using System.Collections.Generic;
using NorleRia.Dressup.Clothing;
using UnityEngine;

namespace NorleRia.AdRewards
{
    /// <summary>
    /// Keeps the clothing that is earned by watching an ad: the rewards, in the order the ads give
    /// them (from the ad rewards' data file), and those earned (in the save file).
    /// </summary>
    public class AdRewardManager : Singleton<AdRewardManager>
    {
        #region Constants

        private const string AD_REWARDS_RESOURCE_PATH = "AdRewards/AdRewards";
        private const string UNLOCKED_KEY = "UnlockedAdRewards";
        private const string WATCHED_KEY = "WatchedAdRewards";
        private const char SEPARATOR = ',';

        #endregion

        #region Fields

        /// <summary>
        /// The ids of the clothing given as ad rewards, in the order they are given.
        /// </summary>
        private List<string> m_AdRewardIds = new List<string>();

        private HashSet<string> m_UnlockedIds = new HashSet<string>();

        #endregion

        #region Singleton overrides

        protected override void Initialize()
        {
            TextAsset file = Resources.Load<TextAsset>(AD_REWARDS_RESOURCE_PATH);
            if (file != null)
            {
                m_AdRewardIds.AddRange(file.text.Split(new[] { '\n', '\r' }, System.StringSplitOptions.RemoveEmptyEntries));
            }
            m_UnlockedIds.UnionWith(SaveManager.Instance.Load(UNLOCKED_KEY, string.Empty).Split(new[] { SEPARATOR }, System.StringSplitOptions.RemoveEmptyEntries));
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Takes out of the list the ad rewards not earned yet, which only an ad gives.
        /// </summary>
        public void Filter(List<ClothingData> clothing)
        {
            clothing.RemoveAll(x => m_AdRewardIds.Contains(x.ID) && !m_UnlockedIds.Contains(x.ID));
        }

        /// <summary>
        /// The ids of the ad rewards earned so far.
        /// </summary>
        public HashSet<string> GetUnlockedAdRewards()
        {
            return new HashSet<string>(m_UnlockedIds);
        }

        /// <summary>
        /// The clothing the next ad gives: the rewards come in turn, and round again once all are
        /// earned.
        /// </summary>
        public ClothingData GetNextReward()
        {
            int watched = SaveManager.Instance.Load(WATCHED_KEY, 0);
            return CatalogueManager.Instance.GetClothingData(m_AdRewardIds[watched % m_AdRewardIds.Count]);
        }

        /// <summary>
        /// An ad was watched to the end: its reward is earned and the next ad gives the next one.
        /// </summary>
        public void OnAdWatched()
        {
            m_UnlockedIds.Add(GetNextReward().ID);
            SaveManager.Instance.Save(UNLOCKED_KEY, string.Join(SEPARATOR.ToString(), m_UnlockedIds));
            SaveManager.Instance.Save(WATCHED_KEY, SaveManager.Instance.Load(WATCHED_KEY, 0) + 1);
            SaveManager.Instance.Save();
        }

        #endregion
    }
}
