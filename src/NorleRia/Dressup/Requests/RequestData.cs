using System;
using System.Collections.Generic;
using UnityEngine;

namespace NorleRia.Dressup.Requests
{
    /// <summary>
    /// One client's request, as the requests' data file holds it: the client, what the client says
    /// before and after the dress-up, the hashtags the outfit should match, the clothing subtypes it
    /// must hold (the hard requirements) and the likes it is worth.
    /// </summary>
    [Serializable]
    public class RequestData
    {
        #region Types

        /// <summary>
        /// When the client speaks: IN with the request, OUT in the post once it is met.
        /// </summary>
        public enum eNarrativeState
        {
            IN,
            OUT
        }

        /// <summary>
        /// The first-time tutorial a request leads the player through, if any.
        /// </summary>
        public enum eFTUXState
        {
            NONE,
            BASICS
        }

        #endregion

        #region Constants

        private const char HASHTAG_CHARACTER = '#';

        #endregion

        #region Fields

        [SerializeField]
        private string m_ClientId;
        [SerializeField]
        private string m_Name;
        /// <summary>
        /// The city the client posts from.
        /// </summary>
        [SerializeField]
        private string m_CityName;
        [SerializeField]
        private int m_GenerationNb;
        /// <summary>
        /// String-table keys, one per narrative state, in the order of eNarrativeState. Each text
        /// holds {0}, {1}... where the request's hashtags go.
        /// </summary>
        [SerializeField]
        private List<string> m_Narratives = new List<string>();
        [SerializeField]
        private List<string> m_Hashtags = new List<string>();
        [SerializeField]
        private List<string> m_Requests = new List<string>();
        [SerializeField]
        protected int m_RewardedLikes;
        [SerializeField]
        private eFTUXState m_AssociatedFTUX;

        #endregion

        #region Constructors

        protected RequestData()
        {
        }

        /// <summary>
        /// A copy of a request, numbered as the generation that made it.
        /// </summary>
        public RequestData(RequestData request, int generationNb)
        {
            m_ClientId = request.m_ClientId;
            m_Name = request.m_Name;
            m_CityName = request.m_CityName;
            m_GenerationNb = generationNb;
            m_Narratives = request.m_Narratives;
            m_Hashtags = request.m_Hashtags;
            m_Requests = request.m_Requests;
            m_RewardedLikes = request.m_RewardedLikes;
            m_AssociatedFTUX = request.m_AssociatedFTUX;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Set from the debug menu: while true no request leads a tutorial.
        /// </summary>
        public static bool IsFTUXDisabled { get; set; }

        public string ClientId
        {
            get { return m_ClientId; }
        }

        public string Name
        {
            get { return m_Name; }
        }

        public string CityName
        {
            get { return m_CityName; }
        }

        /// <summary>
        /// The request's number among all the requests generated so far, from 0.
        /// </summary>
        public int GenerationNb
        {
            get { return m_GenerationNb; }
        }

        /// <summary>
        /// The invariant hashtags the outfit should match, e.g. CASUAL.
        /// </summary>
        public List<string> Hashtags
        {
            get { return m_Hashtags; }
        }

        /// <summary>
        /// The hard requirements: clothing subtypes the outfit must hold, e.g. JEANS.
        /// </summary>
        public List<string> Requests
        {
            get { return m_Requests; }
        }

        /// <summary>
        /// The likes the request is worth; for a completed request, the likes it earned.
        /// </summary>
        public int RewardedLikes
        {
            get { return m_RewardedLikes; }
        }

        public eFTUXState AssociatedFTUX
        {
            get { return IsFTUXDisabled ? eFTUXState.NONE : m_AssociatedFTUX; }
        }

        #endregion

        #region Public methods

        /// <summary>
        /// The client's localized words for a state, with the request's hashtags put in. With
        /// markHashtags each hashtag is written between '#' marks (#Casual#), as the hashtag text
        /// utilities find them; otherwise as a plain word.
        /// </summary>
        public string GetNarrative(eNarrativeState state, bool markHashtags)
        {
            object[] hashtags = new object[m_Hashtags.Count];
            for (int i = 0; i < hashtags.Length; i++)
            {
                // GetHashtagText gives the localized text after one leading '#'.
                string hashtag = TagManager.GetHashtagText(m_Hashtags[i]);
                hashtags[i] = markHashtags ? hashtag + HASHTAG_CHARACTER : hashtag.Substring(1);
            }

            return string.Format(LocalizationManager.Instance.GetLocalizedString(m_Narratives[(int)state]), hashtags);
        }

        #endregion
    }
}
