using UnityEngine;

namespace NorleRia.Boutique
{
    /// <summary>
    /// The new clients arrive one by one: the camera scrolls to each, the arrival animation plays
    /// and the client fades in. Done once none is left.
    /// </summary>
    public class BoutiqueNewClientState : BoutiqueState
    {
        #region Fields

        [SerializeField]
        private NewClientAnimation m_NewClientAnimation;

        [SerializeField]
        private float m_ScrollTime = 0.5f;

        #endregion

        #region State overrides

        public override void OnBegin()
        {
            base.OnBegin();
            m_NewClientAnimation.Initialize();
            ShowNextClient();
        }

        #endregion

        #region Private methods

        private void ShowNextClient()
        {
            ClientAnchor client = m_BoutiqueContext.GetNextNewClient();
            if (client == null)
            {
                m_IsDone = true;
                return;
            }

            m_BoutiqueContext.CameraController.AutoScrollTo(client.transform.position, m_ScrollTime);
            m_NewClientAnimation.PlayAnimation(() => client.FadeInClient(ShowNextClient));
        }

        #endregion
    }
}
