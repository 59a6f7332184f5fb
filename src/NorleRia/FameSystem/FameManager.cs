using System;
using System.Collections.Generic;
using NorleRia.Dressup.Requests;
using NorleRia.Dressup.Clothing;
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

        private List<ClothingWrapper> m_MannequinClothes = new List<ClothingWrapper>();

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
        /// True while the total fame reaches the rank of the next payoff reward.
        /// </summary>
        public bool HasRewardPayoff
        {
            get { return NextPayoffRank != null && NextPayoffRank.Fame <= m_TotalFame; }
        }

        /// <summary>
        /// The clothes the boutique's mannequin wears.
        /// </summary>
        public List<ClothingWrapper> MannequinClothes
        {
            get { return m_MannequinClothes; }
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
                FameRank rank = NextPayoffRank;
                return rank == null ? null : rank.Reward;
            }
        }

        /// <summary>
        /// The next rank past the paid-off fame.
        /// </summary>
        private FameRank NextPayoffRank
        {
            get { return m_File.m_Ranks.Find(x => x.Fame > m_PaidFame); }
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
        /// Whether the clothing can be worn: clothing no rank unlocks is open from the start (level
        /// 0); otherwise level is the number of the rank that unlocks it, open once that rank is
        /// paid off, or while the debug menu unlocks free clothing.
        /// </summary>
        public bool IsClothingUnlocked(string clothingId, out int unlockLevel)
        {
            FameRank rank = m_File.m_Ranks.Find(x => x.Clothing.Contains(clothingId));
            unlockLevel = rank == null ? 0 : rank.RankNumber;
            return rank == null || rank.Fame <= m_PaidFame || DebugMenu.DressUpMenu.UnlockFreeClothing;
        }

        /// <summary>
        /// The ids of the clothing whose rank is not paid off yet.
        /// </summary>
        public HashSet<string> GetAllLockedClothing()
        {
            HashSet<string> locked = new HashSet<string>();
            foreach (FameRank rank in m_File.m_Ranks.FindAll(x => x.Fame > m_PaidFame))
            {
                locked.UnionWith(rank.Clothing);
            }

            return locked;
        }

        /// <summary>
        /// The fame a request earns: its likes in the share of its hashtags the outfit met (a
        /// hashtag met by two pieces counts twice, up to all of them); all its likes when it has none.
        /// </summary>
        public int GetRequestFame(RequestData request, int hashtagsMet)
        {
            int hashtags = request.Hashtags.Count;
            return hashtags == 0 ? request.RewardedLikes : request.RewardedLikes * Mathf.Min(hashtagsMet, hashtags) / hashtags;
        }

        /// <summary>
        /// The last paid-off reward of that type; null when none is.
        /// </summary>
        public T GetLastRewardOfType<T>() where T : BaseRewardData
        {
            FameRank rank = m_File.m_Ranks.FindLast(x => x.Reward is T && x.Fame <= m_PaidFame);
            return rank == null ? null : (T)rank.Reward;
        }

        /// <summary>
        /// The mannequin wears the clothes of that reward; none without one.
        /// </summary>
        public void UpdateMannequinClothes(ClothingRewardData data)
        {
            m_MannequinClothes = data == null ? new List<ClothingWrapper>() : data.Clothes;
        }

        /// <summary>
        /// Pays off the pending fame and saves it: up to the rank of the next payoff reward when
        /// the total reaches it, which unlocks that reward; all of it otherwise.
        /// </summary>
        public void PayOff()
        {
            m_PaidFame = HasRewardPayoff ? NextPayoffRank.Fame : m_TotalFame;

            Save();
        }

        /// <summary>
        /// Debug: sets the total fame and saves it. With the payoff, the fame gained is left for the
        /// boutique to pay off; without, all of it counts as paid off.
        /// </summary>
        public void DEBUG_SetFame(int fame, bool isPayoffPending)
        {
            m_TotalFame = fame;
            m_PaidFame = isPayoffPending ? Mathf.Min(m_PaidFame, fame) : fame;

            Save();
        }

        /// <summary>
        /// Debug: sets the total fame to the fame of that rank; false when no rank has that number.
        /// </summary>
        public bool DEBUG_SetLevel(int level, bool isPayoffPending)
        {
            FameRank rank = m_File.m_Ranks.Find(x => x.RankNumber == level);
            if (rank != null)
            {
                DEBUG_SetFame(rank.Fame, isPayoffPending);
            }
            return rank != null;
        }

        /// <summary>
        /// Adds the fame a completed request earned to the total and saves it; the boutique pays it
        /// off later.
        /// </summary>
        public void OnRequestCompleted(int fame)
        {
            m_TotalFame += fame;

            Save();
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Writes the fame to the save file.
        /// </summary>
        private void Save()
        {
            SaveManager.Instance.Save(SAVE_KEY, JsonUtility.ToJson(this));
            SaveManager.Instance.Save();
        }

        #endregion
    }
}
