using System;
using System.Collections.Generic;
using NorleRia.Rewards;
using UnityEngine;

namespace NorleRia.FameSystem
{
    /// <summary>
    /// Keeps the player's fame in the save file: the total earned from completed requests, the rank
    /// it reaches in the ranks' data file, and how much of it the boutique has paid off; the rest
    /// is a pending payoff.
    /// </summary>
    [Serializable]
    public class FameManager : Singleton<FameManager>
    {
        #region Constants

        private const string RANKS_RESOURCE_PATH = "Fame/Ranks";
        private const string SAVE_KEY = "Fame";

        #endregion

        #region Types

        /// <summary>
        /// The ranks' data file: the ranks in order of the fame that reaches them, the start first.
        /// </summary>
        [Serializable]
        private class RanksFile
        {
            public List<FameRank> m_Ranks = new List<FameRank>();
        }

        #endregion

        #region Fields

        private RanksFile m_File = new RanksFile();

        [SerializeField]
        private int m_TotalFame;
        /// <summary>
        /// The fame the boutique has paid off; up to the total.
        /// </summary>
        [SerializeField]
        private int m_PaidFame;

        #endregion

        #region Properties

        /// <summary>
        /// What the next fame payoff shows (REQUEST_DATA: the completed request, and what the
        /// post adds); not saved. Null once the payoff has taken it.
        /// </summary>
        public Dictionary<string, object> FamePayoffParameters { get; set; }

        public int TotalFame
        {
            get { return m_TotalFame; }
        }

        /// <summary>
        /// True while fame was earned that the boutique has not paid off yet.
        /// </summary>
        public bool HasPayoff
        {
            get { return m_TotalFame > m_PaidFame; }
        }

        /// <summary>
        /// The highest rank the total fame reaches.
        /// </summary>
        public FameRank CurrentRank
        {
            get { return m_File.m_Ranks.FindLast(x => x.Fame <= m_TotalFame); }
        }

        /// <summary>
        /// The reward of the next rank past the paid-off fame: the one the boutique pays off next,
        /// once the total reaches it. Null when every rank's reward is paid off.
        /// </summary>
        public BaseRewardData NextPayoffReward
        {
            get
            {
                FameRank rank = m_File.m_Ranks.Find(x => x.Fame > m_PaidFame);
                return rank == null ? null : rank.Reward;
            }
        }

        #endregion

        #region Singleton overrides

        protected override void Initialize()
        {
            TextAsset file = Resources.Load<TextAsset>(RANKS_RESOURCE_PATH);
            if (file != null)
            {
                m_File = JsonUtility.FromJson<RanksFile>(file.text) ?? m_File;
            }

            for (int i = 0; i < m_File.m_Ranks.Count; i++)
            {
                m_File.m_Ranks[i].RankNumber = i;
            }

            JsonUtility.FromJsonOverwrite(SaveManager.Instance.Load(SAVE_KEY, string.Empty), this);
        }

        #endregion

        #region Public methods

        /// <summary>
        /// The rewards of the ranks past the start, in rank order: rank n gives the reward at n - 1.
        /// </summary>
        public List<BaseRewardData> GetAllRewards()
        {
            List<BaseRewardData> rewards = new List<BaseRewardData>();

            for (int i = 1; i < m_File.m_Ranks.Count; i++)
            {
                rewards.Add(m_File.m_Ranks[i].Reward);
            }

            return rewards;
        }

        /// <summary>
        /// True once the boutique has paid off the rank that gives the reward; false for an ID no
        /// rank gives.
        /// </summary>
        public bool IsRewardUnlocked(string rewardId)
        {
            FameRank rank = m_File.m_Ranks.Find(x => x.Reward != null && x.Reward.ID == rewardId);
            return rank != null && rank.Fame <= m_PaidFame;
        }

        /// <summary>
        /// Adds the fame a completed request earned to the total and saves it; the boutique pays it
        /// off later.
        /// </summary>
        public void OnRequestCompleted(int fame)
        {
            m_TotalFame += fame;

            SaveManager.Instance.Save(SAVE_KEY, JsonUtility.ToJson(this));
            SaveManager.Instance.Save();
        }

        #endregion
    }
}
