using System;
using UnityEngine;

namespace NorleRia.Dressup.Requests
{
    /// <summary>
    /// A request that a client brings to the boutique, and the anchor the client stands at.
    /// </summary>
    [Serializable]
    public class ClientRequest
    {
        #region Fields

        [SerializeField]
        private string m_AnchorName;
        [SerializeField]
        private RequestData m_RequestData;

        #endregion

        #region Constructors

        private ClientRequest()
        {
        }

        public ClientRequest(RequestData requestData)
        {
            m_RequestData = requestData;
        }

        #endregion

        #region Properties

        /// <summary>
        /// The name of the client's anchor in the boutique; empty until an anchor takes the request.
        /// Saved with the request, so a returning client stands at the same anchor.
        /// </summary>
        public string AnchorName
        {
            get { return m_AnchorName; }
            set { m_AnchorName = value; }
        }

        public RequestData RequestData
        {
            get { return m_RequestData; }
        }

        #endregion
    }
}
