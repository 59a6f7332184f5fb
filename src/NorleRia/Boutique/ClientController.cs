/*
 * Decides which scene anchors hold the boutique's clients and forwards bulk operations to the
 * active ones. Initialize first restores anchors for requests that already carry an anchor name,
 * matched to anchors by GameObject name, then places the remaining requests. On a first run with
 * nothing restored, the dedicated FTUX anchor takes the first request. Otherwise free anchors are
 * picked at random, with a rule against putting every client on one side. Active anchors
 * accumulate in m_ActiveAnchors, which the other public methods loop over.
 */
using System;
using System.Collections.Generic;
using NorleRia.Dressup;
using NorleRia.Dressup.Requests;
using UnityEngine;

namespace NorleRia.Boutique
{
    public class ClientController : MonoBehaviour
    {
        static readonly Vector3 DEFAULT_POSITION = new Vector3(64, 0, -800);

        [SerializeField]
        ClientAnchor m_FtuxClientAnchor;

        [SerializeField]
        List<ClientAnchor> m_ClientAnchors = new List<ClientAnchor>();

        List<ClientAnchor> m_ActiveAnchors = new List<ClientAnchor>();
        public List<ClientAnchor> ActiveAnchors { get { return m_ActiveAnchors; } }

        /// <summary>
        /// Returns only the anchors placed in this call, not the restored ones. Requests are saved
        /// only after the first client has been completed.
        /// </summary>
        public List<ClientAnchor> Initialize()
        {
            PlaceClients();
            var newClients = PlaceAdditionalClients();

            if (ProgressManager.Instance.HasCompletedFirstClient)
            {
                RequestManager.Instance.Save();
            }
            
            return newClients;
        }

        public void OnCameraScroll()
        {
            for (int i = 0; i < m_ActiveAnchors.Count; i++)
            {
                m_ActiveAnchors[i].CancelTouches();
            }
        }

        public void ReleaseCharacters()
        {
            Dictionary<string, RenderTexture> savedIconHeadshots = new Dictionary<string, RenderTexture>();

            for (int i = 0; i < m_ActiveAnchors.Count; ++i)
            {
                // Dictionary.Add throws on a duplicate or null key, so each active request needs a
                // distinct, non-null anchor name.
                savedIconHeadshots.Add(m_ActiveAnchors[i].Request.AnchorName, m_ActiveAnchors[i].HintTexture);
                m_ActiveAnchors[i].HintTexture = null;
                m_ActiveAnchors[i].ReleaseCharacter();
            }

            FlowManager.Instance.SaveClientHeadshots(savedIconHeadshots);
        }

        public void FadeOutClients()
        {
            for (int i = 0; i < m_ActiveAnchors.Count; i++)
            {
                m_ActiveAnchors[i].FadeOutClient();
            }
        }

        public void FadeInClients()
        {
            Action onDoneFadeIn = null;

            // Earlier anchors get a null callback. With no active anchors, ShowScreenFadeIn is
            // never requested.
            for (int i = 0; i < m_ActiveAnchors.Count; ++i)
            {
                // If this is the last client, it should call the boutique fade in upon completion.
                if (i == m_ActiveAnchors.Count - 1 && string.Compare(FlowManager.Instance.LastActiveViewKey, "SOCIAL_FEED") == 0)
                {
                    onDoneFadeIn = SceneTransitionManager.Instance.ShowScreenFadeIn;
                }

                m_ActiveAnchors[i].FadeInClient(onDoneFadeIn);
            }
        }

        public void ChangeLayers(string layerName)
        {
            for (int i = 0; i < m_ActiveAnchors.Count; ++i)
            {
                m_ActiveAnchors[i].ChangeLayer(layerName);
            }
        }

        public void UpdateShadows()
        {
            for (int i = 0; i < m_ActiveAnchors.Count; ++i)
            {
                m_ActiveAnchors[i].UpdateShadow();
            }
        }

        public void ToggleBubbles(bool show)
        {
            for (int i = 0; i < m_ActiveAnchors.Count; ++i)
            {
                if (show)
                {
                    m_ActiveAnchors[i].ShowBubble();
                }
                else
                {
                    m_ActiveAnchors[i].HideBubble();
                }
            }
        }

        public void ToggleButtons(bool toggle)
        {
            for (int i = 0; i < m_ActiveAnchors.Count; ++i)
            {
                m_ActiveAnchors[i].ToggleButton(toggle);
            }
        }

        /// <summary>
        /// Prefers the first active anchor that was not newly placed, then the first configured
        /// anchor even if it is inactive. DEFAULT_POSITION is used only when no anchors are
        /// configured.
        /// </summary>
        public Vector3 GetFirstActiveAnchorPosition()
        {
            if (m_ClientAnchors.Count == 0)
            {
                return DEFAULT_POSITION;
            }

            for (int i = 0; i < m_ActiveAnchors.Count; ++i)
            {
                if (!m_ActiveAnchors[i].IsNewClient)
                {
                    return m_ActiveAnchors[i].transform.position;
                }
            }

            return m_ClientAnchors[0].transform.position;
        }

        void PlaceClients()
        {
            var clientRequests = RequestManager.Instance.GetActiveRequests();
            var clients = LoadPreviousClients(clientRequests);

            for (int i = 0; i < clients.Count; ++i)
            {
                clients[i].Initialize(false);
                m_ActiveAnchors.Add(clients[i]);
            }
        }

        List<ClientAnchor> PlaceAdditionalClients()
        {
            var clientRequests = RequestManager.Instance.GetActiveRequests();
            List<ClientAnchor> additionalClients = new List<ClientAnchor>();

            // FTUX case: clientRequests must hold at least one request, since its first entry is
            // taken.
            if (!ProgressManager.Instance.HasCompletedFirstClient && m_ActiveAnchors.Count == 0)
            {
                m_FtuxClientAnchor.Request = clientRequests[0];
                m_FtuxClientAnchor.Initialize(true);

                m_ActiveAnchors.Add(m_FtuxClientAnchor);
                additionalClients.Add(m_FtuxClientAnchor);

                return additionalClients;
            }

            if (clientRequests.Count > m_ActiveAnchors.Count)
            {
                // Seeding with the active anchors lets GetAdditionalAnchors skip them and count
                // them for the side rule. They are removed again below, so only new anchors
                // remain. For example, with 3 requests, one already on anchor A, the list becomes
                // [A, B, C], then [B, C].
                additionalClients.AddRange(m_ActiveAnchors);
                GetAdditionalAnchors(clientRequests, ref additionalClients);

                additionalClients.RemoveAll(x => m_ActiveAnchors.Contains(x));

                for (int i = 0; i < additionalClients.Count; ++i)
                {
                    additionalClients[i].Initialize(true);
                    m_ActiveAnchors.Add(additionalClients[i]);
                }
            }

            return additionalClients;
        }

        /// <summary>
        /// Only requests with no anchor name get an anchor; a request whose saved name matched
        /// nothing stays unplaced. Each pick is random among anchors not yet used, and the loop
        /// stops early once none are left.
        /// </summary>
        void GetAdditionalAnchors(IList<ClientRequest> requests, ref List<ClientAnchor> currentAnchors)
        {
            List<ClientAnchor> availableAnchors = new List<ClientAnchor>(m_ClientAnchors);
            ClientAnchor tempAnchor;
            int randomIndex;

            // Don't add options that already exist in the possible options
            foreach (var it_currentAnchor in currentAnchors)
            {
                availableAnchors.Remove(it_currentAnchor);
            }

            // For each request, add an anchor
            for (int i = 0; i < requests.Count; ++i)
            {
                if (string.IsNullOrEmpty(requests[i].AnchorName) && availableAnchors.Count > 0)
                {
                    // This may remove a whole side from the pool, which can empty it.
                    SanitizeAnchors(currentAnchors, ref availableAnchors, requests.Count);

                    if (availableAnchors.Count == 0)
                    {
                        break;
                    }

                    randomIndex = UnityEngine.Random.Range(0, availableAnchors.Count);
                    tempAnchor = availableAnchors[randomIndex];

                    tempAnchor.Request = requests[i];
                    currentAnchors.Add(tempAnchor);
                    availableAnchors.Remove(tempAnchor);
                }
            }
        }

        /// <summary>
        /// Applies only when the next pick fills the last slot, that is, when the current count is
        /// one below the request count. If every current anchor shares one Side, anchors on that
        /// side are dropped from the pool so the last client lands elsewhere. For example, with 3
        /// requests and two current anchors on the same side, that side's free anchors are removed.
        /// Sorting by Side reorders the caller's list in place.
        /// </summary>
        void SanitizeAnchors(List<ClientAnchor> currentAnchors, ref List<ClientAnchor> availableAnchors, int targetAnchors)
        {
            if (currentAnchors.Count > 0 && currentAnchors.Count == (targetAnchors - 1))
            {
                currentAnchors.Sort((x, y) => { return x.Side.CompareTo(y.Side); });

                if (currentAnchors[0].Side == currentAnchors[currentAnchors.Count - 1].Side)
                {
                    var side = currentAnchors[0].Side;
                    availableAnchors.RemoveAll(x => x.Side == side);
                }
            }
        }

        /// <summary>
        /// This is used to filter which anchors are used and assigns requests to them. 
        /// </summary>
        List<ClientAnchor> LoadPreviousClients(IList<ClientRequest> clientRequests)
        {
            List<ClientAnchor> loadedClients = new List<ClientAnchor>();
            ClientAnchor tempAnchor = null;
            ClientRequest tempRequest = null;

            // Requests without an anchor name, or whose name matches no configured anchor, are
            // skipped here. Find takes the first anchor with a matching GameObject name.
            for (int i = 0; i < clientRequests.Count; i++)
            {
                tempRequest = clientRequests[i];

                if (!string.IsNullOrEmpty(tempRequest.AnchorName))
                {
                    tempAnchor = m_ClientAnchors.Find(x => tempRequest.AnchorName == x.gameObject.name);

                    if (tempAnchor != null)
                    {
                        tempAnchor.Request = tempRequest;
                        loadedClients.Add(tempAnchor);
                    }
                }
            }

            return loadedClients;
        }
    }
}
