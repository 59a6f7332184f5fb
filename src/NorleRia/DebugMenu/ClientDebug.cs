/*
 * Shows one client request in a debug panel and lets the tester complete it. Initialize fills the
 * text from the request's data. When given null, it shows a placeholder and disables the complete
 * button instead. CompleteClient reports the request to RequestManager with its full rewarded
 * likes, forgets the request, then calls the callback so the owning menu can refill this slot.
 */
using UnityEngine;
using UnityEngine.UI;
using NorleRia.Dressup.Requests;
using System;

namespace NorleRia.DebugMenu
{
	public class ClientDebug : MonoBehaviour
	{
        private const string NO_REQUEST = "No active request.";
        /// <summary>
        /// Placeholders: 0 is the generation number, 1 the client id, 2 the name, 3 the joined
        /// hashtags, 4 the joined requests and 5 the rewarded likes.
        /// </summary>
        private const string FORMAT_REQUEST = "Generation Nb: {0}" +
											  "\n\nClient {1}. {2}" +
                                              "\n\nHashtags:" +
                                              "\n{3}" +
							  				  "\n\nRequests:" +
                                              "\n{4}." +
                                              "\n\nBase Likes:{5}";

		private const string HASHTAG_REQUEST_SEPARATOR = " || ";

		Action<ClientDebug> m_OnRequestCompleted;

		[SerializeField]
		private Text m_Text;
		[SerializeField]
		private Button m_CompleteButton;
		[SerializeField]
		private InputField m_Input;
		private ClientRequest m_Request;

		public bool HasRequest
		{
			get { return m_Request != null; }
		}

		public string InputText
		{
			get { return m_Input.text; }
			set { m_Input.text = value; }
		}

		public int GenerationNb
		{
			// An empty slot reports -1, and that is the value ClientMenu compares when it checks
			// which requests are already shown.
			get { return HasRequest ? m_Request.RequestData.GenerationNb : -1; }
		}

		public void Initialize(ClientRequest request, Action<ClientDebug> onRequestCompleted)
		{
			m_CompleteButton.interactable = request != null;

			if (request == null)
			{
				m_Text.text = NO_REQUEST;
			}
			else
			{
				m_Request = request;
				m_OnRequestCompleted = onRequestCompleted;

				string hashtags = string.Empty;
				// The separator goes only between items, so [a, b, c] gives "a || b || c" and an
				// empty list gives an empty string.
				for (int i = 0; i < m_Request.RequestData.Hashtags.Count; i++)
				{
					hashtags += m_Request.RequestData.Hashtags[i];
					if (i < m_Request.RequestData.Hashtags.Count - 1)
						hashtags += HASHTAG_REQUEST_SEPARATOR;
				}

                string requests = string.Empty;
                for (int i = 0; i < m_Request.RequestData.Requests.Count; i++)
                {
                    requests += m_Request.RequestData.Requests[i];
                    if (i < m_Request.RequestData.Requests.Count - 1)
						requests += HASHTAG_REQUEST_SEPARATOR;
                }

                m_Text.text = string.Format(FORMAT_REQUEST, m_Request.RequestData.GenerationNb, m_Request.RequestData.ClientId, m_Request.RequestData.Name, hashtags, requests, m_Request.RequestData.RewardedLikes);
			}
		}

		public void CompleteClient()
		{
			if (m_Request != null)
			{
                RequestManager.Instance.OnRequestCompleted(m_Request, m_Request.RequestData.RewardedLikes, out bool completed);
                // The request is cleared before the callback so that HasRequest is false and
                // ClientMenu treats this slot as free to refill.
                m_Request = null;
				m_OnRequestCompleted?.Invoke(this);
			}
		}
	}
}
