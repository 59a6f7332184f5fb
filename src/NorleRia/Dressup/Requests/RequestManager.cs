using System;
using System.Collections.Generic;
using UnityEngine;

namespace NorleRia.Dressup.Requests
{
    /// <summary>
    /// Keeps the clients' requests in the save file: the active ones, generated from the requests'
    /// data file until as many clients wait as the file allows, and the completed ones, for the
    /// payoff and the social posts.
    /// </summary>
    [Serializable]
    public class RequestManager : Singleton<RequestManager>
    {
        #region Constants

        private const string REQUESTS_RESOURCE_PATH = "Requests/Requests";
        private const string SAVE_KEY = "Requests";

        #endregion

        #region Types

        /// <summary>
        /// The requests' data file: how many clients wait at once, and one request per client, in
        /// the order they take turns.
        /// </summary>
        [Serializable]
        private class RequestsFile
        {
            public int m_MaxActiveRequests;
            public List<RequestData> m_Requests = new List<RequestData>();
        }

        #endregion

        #region Fields

        private RequestsFile m_File = new RequestsFile();

        /// <summary>
        /// How many requests were generated so far; the next one takes this number.
        /// </summary>
        [SerializeField]
        private int m_GenerationNb;
        [SerializeField]
        private List<ClientRequest> m_ActiveRequests = new List<ClientRequest>();
        [SerializeField]
        private List<CompletedRequest> m_CompletedRequests = new List<CompletedRequest>();

        #endregion

        #region Properties

        /// <summary>
        /// The completed requests, kept in the save file, the first completed first.
        /// </summary>
        public IList<CompletedRequest> CompletedRequests
        {
            get { return m_CompletedRequests.AsReadOnly(); }
        }

        public int TotalCompleted
        {
            get { return m_CompletedRequests.Count; }
        }

        #endregion

        #region Singleton overrides

        protected override void Initialize()
        {
            TextAsset file = Resources.Load<TextAsset>(REQUESTS_RESOURCE_PATH);
            if (file != null)
            {
                m_File = JsonUtility.FromJson<RequestsFile>(file.text) ?? m_File;
            }

            JsonUtility.FromJsonOverwrite(SaveManager.Instance.Load(SAVE_KEY, string.Empty), this);
        }

        #endregion

        #region Public methods

        /// <summary>
        /// The active requests, oldest first. Free places are filled first with new requests; when
        /// no client of the data file is free, fewer requests are active, down to none.
        /// </summary>
        public IList<ClientRequest> GetActiveRequests()
        {
            while (m_ActiveRequests.Count < m_File.m_MaxActiveRequests)
            {
                RequestData request = GetNextRequest();
                if (request == null)
                {
                    Debug.LogWarning("No request can be generated: every client of the requests' data file is waiting.");
                    break;
                }

                m_ActiveRequests.Add(new ClientRequest(new RequestData(request, m_GenerationNb++)));
            }

            return m_ActiveRequests.AsReadOnly();
        }

        /// <summary>
        /// Writes the requests, with their anchors, to the save file.
        /// </summary>
        public void Save()
        {
            SaveManager.Instance.Save(SAVE_KEY, JsonUtility.ToJson(this));
            SaveManager.Instance.Save();
        }

        /// <summary>
        /// Completes an active request with the likes it earned: it leaves the active ones, is kept
        /// as completed, the first client counts as done, and all is saved. A request that is not
        /// active changes nothing: completed is false and the result null.
        /// </summary>
        public CompletedRequest OnRequestCompleted(ClientRequest request, int rewardedLikes, out bool completed)
        {
            completed = m_ActiveRequests.Remove(request);
            if (!completed)
            {
                return null;
            }

            CompletedRequest completedRequest = new CompletedRequest(request.RequestData, rewardedLikes);
            m_CompletedRequests.Add(completedRequest);
            ProgressManager.Instance.HasCompletedFirstClient = true;
            Save();

            return completedRequest;
        }

        #endregion

        #region Private methods

        /// <summary>
        /// The data file's requests take turns: the search starts at the entry of the generation
        /// number and takes the first one whose client is not waiting already. A request that leads
        /// a tutorial is only taken until the first client is completed. Null when none is free.
        /// </summary>
        private RequestData GetNextRequest()
        {
            int count = m_File.m_Requests.Count;
            for (int i = 0; i < count; i++)
            {
                RequestData request = m_File.m_Requests[(m_GenerationNb + i) % count];
                if (!m_ActiveRequests.Exists(x => x.RequestData.ClientId == request.ClientId) &&
                    (request.AssociatedFTUX == RequestData.eFTUXState.NONE || !ProgressManager.Instance.HasCompletedFirstClient))
                {
                    return request;
                }
            }

            return null;
        }

        #endregion
    }
}
