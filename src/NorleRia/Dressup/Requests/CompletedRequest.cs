using System;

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

        #region Constructors

        private CompletedRequest()
        {
        }

        public CompletedRequest(RequestData request, int rewardedLikes)
            : base(request, request.GenerationNb)
        {
            m_RewardedLikes = rewardedLikes;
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

        #endregion
    }
}
