using System.Collections.Generic;
using NorleRia.Dressup.Requests;
using UnityEngine;

namespace NorleRia.ClientPopup
{
    /// <summary>
    /// The client popup: the tapped client's request in its bubble, whose play button goes on to
    /// the dress-up.
    /// </summary>
    public class ClientPopupView : View
    {
        #region Constants

        private const string CLIENT_REQUEST_PARAMETER = "CLIENT_REQUEST";

        #endregion

        #region Fields

        [SerializeField]
        private RequestBubbleVisuals m_RequestBubble;

        #endregion

        #region View overrides

        public override void OnViewLoaded(Dictionary<string, object> parameters)
        {
            base.OnViewLoaded(parameters);
            m_RequestBubble.Initialize((ClientRequest)parameters[CLIENT_REQUEST_PARAMETER], false);
        }

        protected override void OnViewOpened()
        {
            base.OnViewOpened();
            m_RequestBubble.PlayIntro();
        }

        #endregion
    }
}
