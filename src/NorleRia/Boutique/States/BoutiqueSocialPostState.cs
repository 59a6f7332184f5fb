using System.Collections.Generic;
using NorleRia.FameSystem;

namespace NorleRia.Boutique
{
    /// <summary>
    /// The payoff of a completed request starts with its post: the request becomes the fame
    /// payoff's REQUEST_DATA and the client's social post opens over the boutique; done once the
    /// boutique has the focus back. Without a completed request the flow goes on at once.
    /// </summary>
    public class BoutiqueSocialPostState : BoutiqueState
    {
        #region State overrides

        public override void OnBegin()
        {
            base.OnBegin();
            if (m_BoutiqueContext.CompletedRequest == null)
            {
                m_IsDone = true;
                return;
            }

            FameManager.Instance.FamePayoffParameters = new Dictionary<string, object> { { "REQUEST_DATA", m_BoutiqueContext.CompletedRequest } };
            FlowManager.Instance.TriggerAction("GO_TO_CLIENT_SOCIAL_POST");
        }

        public override void UpdateState()
        {
            base.UpdateState();
            FlowManager flow = FlowManager.Instance;
            m_IsDone = flow.LastActiveViewKey == "CLIENT_SOCIAL_POST" && flow.CurrentView == GetComponentInParent<View>() && !flow.IsBusy;
        }

        #endregion
    }
}
