using System;
using System.Collections;
using System.Collections.Generic;
using NorleRia.Dressup.Requests;
using UnityEngine;

namespace NorleRia.SocialFeed
{
    /// <summary>
    /// Fills the feed with the posts of the completed requests kept in the save file, the newest
    /// first: one copy of the post template per request, listed in the feed's scroll data and
    /// shown through its scroll controller's containers.
    /// </summary>
    public class SocialFeedBuilder : MonoBehaviour
    {
        #region Fields

        [SerializeField]
        private ScrollItemController m_ScrollItemController;

        [SerializeField]
        private ScrollData m_ScrollData;

        /// <summary>
        /// The post every entry of the feed is copied from; kept inactive.
        /// </summary>
        [SerializeField]
        private SocialPost m_PostTemplate;

        #endregion

        #region Public methods

        /// <summary>
        /// Builds the posts, then calls onPostsBuilt on the next frame, once they are laid out.
        /// </summary>
        public void Initialize(Action onPostsBuilt)
        {
            StartCoroutine(BuildPosts(onPostsBuilt));
        }

        public void RefreshPosts()
        {
            ClearPosts();
            IList<CompletedRequest> requests = RequestManager.Instance.CompletedRequests;
            for (int i = requests.Count - 1; i >= 0; i--)
            {
                SocialPostDataItem item = new GameObject(requests[i].PhotoKey).AddComponent<SocialPostDataItem>();
                item.transform.SetParent(m_ScrollData.transform, false);
                item.m_SocialPost = Instantiate(m_PostTemplate, item.transform);
                item.m_SocialPost.gameObject.SetActive(true);
                item.m_SocialPost.Initialize(requests[i]);
                item.m_ToBeDisplayed = item.m_SocialPost.gameObject;
                item.m_ItemCollider = item.m_SocialPost.GetComponent<Collider>();
                m_ScrollData.ComponentList.Add(item);
            }

            m_ScrollItemController.ScrollData = m_ScrollData;
            m_ScrollItemController.ScrollBehaviour = new SocialScrollBarBehaviour(m_ScrollItemController);
            m_ScrollItemController.InitializeContainers();
        }

        public void ClearPosts()
        {
            foreach (ScrollDataItem item in m_ScrollData.ComponentList)
            {
                Destroy(item.m_ToBeDisplayed);
                Destroy(item.gameObject);
            }
            m_ScrollData.ComponentList.Clear();
        }

        #endregion

        #region Private methods

        private IEnumerator BuildPosts(Action onPostsBuilt)
        {
            RefreshPosts();
            yield return null;
            onPostsBuilt();
        }

        #endregion
    }
}
