/*
 * Fills a fixed list of ClientDebug slots with the active client requests and refills them as
 * requests are completed. Initialize gives slot i request i and clears every slot past the last
 * request.
 */
using System;
using System.Collections.Generic;
using NorleRia.Dressup.Requests;
using UnityEngine;

namespace NorleRia.DebugMenu
{
	public class ClientMenu : DebugSubMenu
	{
		[SerializeField]
		private List<ClientDebug> m_ClientDebugs;

		public override void Initialize()
		{
			base.Initialize();

			IList<ClientRequest> requests = Singleton<RequestManager>.Instance.GetActiveRequests();
			for (int i = 0; i < m_ClientDebugs.Count; i++)
				m_ClientDebugs[i].Initialize(i < requests.Count ? requests[i] : null, OnRequestCompleted);
		}

		private void OnRequestCompleted(ClientDebug clientDebug)
		{
			// The free slots include the one just completed, because CompleteClient clears its
			// request first. Requests already shown, matched by generation number, are dropped,
			// and the rest go to free slots in order. For example, free slots [B, C] and unshown
			// requests [8] give B request 8 and clear C.
			List<ClientDebug> inactiveClientDebugs = new List<ClientDebug>(m_ClientDebugs);
			inactiveClientDebugs.RemoveAll(x => x.HasRequest);

			List<ClientRequest> activeRequests = new List<ClientRequest>(RequestManager.Instance.GetActiveRequests());
			activeRequests.RemoveAll(x => m_ClientDebugs.Exists(y => y.GenerationNb == x.RequestData.GenerationNb));

			int i = 0;
			for (; i < activeRequests.Count && i < inactiveClientDebugs.Count; i++)
			{
				inactiveClientDebugs[i].Initialize(activeRequests[i], OnRequestCompleted);
			}

			while (i < inactiveClientDebugs.Count)
			{
				inactiveClientDebugs[i].Initialize(null, OnRequestCompleted);
				i++;
			}

			ProgressManager.Instance.HasCompletedFirstClient = true;
		}
	}
}
