using NorleRia.Dressup;
using NorleRia.Utilities;

using UnityEngine;

namespace NorleRia.Dressup.Progression
{
	/// <summary>
	/// Visuals that represetnt the count of a soft requirement that is still remaining.
	/// </summary>
    public class SoftRequirementCountVisuals : MonoBehaviour
    {
		#region Constants
		/// <summary>
		/// Format of the hashtag count text.
		/// </summary>
        private const string HASHTAG_COUNT_FORMAT = "x {0}";
        #endregion

        #region Inspector Members
        /// <summary>
		/// Visuals for the hashtag icon.
		/// </summary>
        [SerializeField]
        private HashtagIcon m_HashtagIcon;

		/// <summary>
		/// Text display representing the count.
		/// </summary>
        [SerializeField]
        private BoundedText m_HashtagCountText;    
        #endregion

        #region Member Data
        /// <summary>
		/// Represents the hashtag count.
		/// </summary>
        private int m_HashtagCount;
        #endregion

		#region Properties
		/// <summary>
		/// Represents the hashtag count.
		/// </summary>
		public int HashtagCount
        {
            get { return m_HashtagCount; }
        }

		/// <summary>
		/// The target anchor for this component.
		/// </summary>
        public Transform TargetAnchor
        {
            get { return m_HashtagIcon.transform; }
        }
		#endregion

		#region Interface
		/// <summary>
		/// Initialize this instance.
		/// </summary>
		/// <param name="hashtag">The localizedhashtag.</param>
		/// <param name="startCount">The count to start at.</param>
		public void Initialize(string hashtag, int startCount)
        {
            // The icon is set first; its colours and effect reset come from the same hashtag.
            m_HashtagIcon.SetHashtag(hashtag);
            m_HashtagCountText.SetTextColor(TagManager.GetHashtagColor(hashtag));
            // The count starts at startCount, so setting up plays no success effect.
            m_HashtagCount = startCount;
            m_HashtagCountText.UpdateText(string.Format(HASHTAG_COUNT_FORMAT, m_HashtagCount.ToString()));

            UpdateCount(startCount);
        }

		/// <summary>
		/// Updates the current count.
		/// </summary>
		/// <param name="count">The new count.</param>
        public void UpdateCount(int count)
        {
            // Only an increase plays the effect. Equal or lower counts just update the text, e.g.
            // to "x 3".
            if (count > m_HashtagCount)
            {
                m_HashtagIcon.PlaySuccesVFX();
            }

            m_HashtagCount = count;
            m_HashtagCountText.UpdateText(string.Format(HASHTAG_COUNT_FORMAT, m_HashtagCount.ToString()));
        }
		#endregion
	}
}
