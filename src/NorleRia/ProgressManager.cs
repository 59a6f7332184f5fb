using System.Collections.Generic;
using UnityEngine;

namespace NorleRia
{
    /// <summary>
    /// The player's progress, kept in the save file: whether the first client was completed, where
    /// the boutique's camera was left, and which clothing rewards the player has not seen yet.
    /// </summary>
    public class ProgressManager : Singleton<ProgressManager>
    {
        #region Constants

        private const string FIRST_CLIENT_KEY = "HasCompletedFirstClient";
        private const string CAMERA_POSITION_KEY = "CameraPosition";
        private const string NEW_REWARDS_KEY = "NewRewards";
        private const char NEW_REWARDS_SEPARATOR = ',';

        #endregion

        #region Fields

        /// <summary>
        /// The ids of the clothing rewards not shown in the inventory yet.
        /// </summary>
        private HashSet<string> m_NewRewards = new HashSet<string>();

        #endregion

        #region Properties

        public bool HasCompletedFirstClient
        {
            get { return SaveManager.Instance.Load(FIRST_CLIENT_KEY, 0) != 0; }
            set { SaveManager.Instance.Save(FIRST_CLIENT_KEY, value ? 1 : 0); }
        }

        /// <summary>
        /// Where the boutique's camera was when the boutique closed; null before it first closes.
        /// </summary>
        public Vector3? CameraPosition
        {
            get
            {
                string position = SaveManager.Instance.Load(CAMERA_POSITION_KEY, string.Empty);
                return string.IsNullOrEmpty(position) ? (Vector3?)null : JsonUtility.FromJson<Vector3>(position);
            }
            set { SaveManager.Instance.Save(CAMERA_POSITION_KEY, value == null ? string.Empty : JsonUtility.ToJson(value.Value)); }
        }

        #endregion

        #region Singleton overrides

        protected override void Initialize()
        {
            m_NewRewards.UnionWith(SaveManager.Instance.Load(NEW_REWARDS_KEY, string.Empty).Split(new[] { NEW_REWARDS_SEPARATOR }, System.StringSplitOptions.RemoveEmptyEntries));
        }

        #endregion

        #region Public methods

        public bool IsNewReward(string clothingId)
        {
            return m_NewRewards.Contains(clothingId);
        }

        /// <summary>
        /// The clothing has been shown: it no longer counts as a new reward.
        /// </summary>
        public void ClearNewRewards(IEnumerable<string> clothingIds)
        {
            m_NewRewards.ExceptWith(clothingIds);
            SaveManager.Instance.Save(NEW_REWARDS_KEY, string.Join(NEW_REWARDS_SEPARATOR.ToString(), m_NewRewards));
        }

        #endregion
    }
}
