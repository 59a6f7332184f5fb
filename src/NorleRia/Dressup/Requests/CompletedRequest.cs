using System;
using System.Globalization;
using UnityEngine;

namespace NorleRia.Dressup.Requests
{
    /// <summary>
    /// A request the player has met, with the likes it earned, kept for the payoff and the social
    /// posts.
    /// </summary>
    [Serializable]
    public class CompletedRequest : RequestData
    {
        #region Constants

        private const string PHOTO_KEY_FORMAT = "{0}_{1}";

        #endregion

        #region Fields

        /// <summary>
        /// When the request was met and its photo posted, sortable and culture-free.
        /// </summary>
        [SerializeField]
        private string m_PhotoDate;

        #endregion

        #region Constructors

        private CompletedRequest()
        {
        }

        public CompletedRequest(RequestData request, int rewardedLikes)
            : base(request, request.GenerationNb)
        {
            m_RewardedLikes = rewardedLikes;
            m_PhotoDate = DateTime.Now.ToString("s", CultureInfo.InvariantCulture);
        }

        #endregion

        #region Properties

        /// <summary>
        /// The name the client's photos of this request are saved under, e.g. CLIENT_02_4.
        /// </summary>
        public string PhotoKey
        {
            get { return string.Format(PHOTO_KEY_FORMAT, ClientId, GenerationNb); }
        }

        public string PhotoDate
        {
            get { return m_PhotoDate; }
        }

        /// <summary>
        /// The likes the post shows: those the request earned.
        /// </summary>
        public int TotalLikes
        {
            get { return RewardedLikes; }
        }

        #endregion
    }
}
