using System.Collections.Generic;
using NorleRia.Dressup.Requests;
using NorleRia.Utilities;
using UnityEngine;

namespace NorleRia.SocialFeed
{
    /// <summary>
    /// A post of the feed: a completed request's client and the likes it got. Tapping it opens
    /// the client's post, from where it stands.
    /// </summary>
    public class SocialPost : MonoBehaviour
    {
        #region Fields

        [SerializeField]
        private BoundedText m_ClientName;

        [SerializeField]
        private BoundedText m_Likes;

        [SerializeField]
        private UIButton m_Button;

        private CompletedRequest m_Request;

        #endregion

        #region Unity methods

        private void Awake()
        {
            m_Button.ButtonFiredResponse += OnPostTapped;
        }

        #endregion

        #region Public methods

        public void Initialize(CompletedRequest request)
        {
            m_Request = request;
            m_ClientName.UpdateText(request.Name);
            m_Likes.UpdateText(request.TotalLikes.ToString());
        }

        #endregion

        #region Private methods

        private void OnPostTapped()
        {
            FlowManager.Instance.TriggerAction("GO_TO_CLIENT_SOCIAL_POST", new Dictionary<string, object> { { "CompletedRequest", m_Request }, { "PostPosition", transform.position } });
        }

        #endregion
    }
}
