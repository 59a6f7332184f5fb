using System;
using UnityEngine;

namespace NorleRia.Boutique.Payoff
{
    /// <summary>
    /// The popup of the boutique payoff that shows the reward: it pops in with the gift's burst,
    /// then its close button hides it and tells the payoff it is closed.
    /// </summary>
    public class PayoffPopup : ShowHideBase
    {
        #region Fields

        [SerializeField]
        private UIButton m_CloseButton;

        private Action m_OnClosed;

        #endregion

        #region Public methods

        public void DoShowAnimation(Action onShown)
        {
            Show(false, onShown);
        }

        /// <summary>
        /// The close button answers until tapped once; onClosed is called once the popup is hidden.
        /// </summary>
        public void SetActive(Action onClosed)
        {
            m_OnClosed = onClosed;
            m_CloseButton.ButtonFiredResponse -= OnCloseButtonFired;
            m_CloseButton.ButtonFiredResponse += OnCloseButtonFired;
        }

        #endregion

        #region Private methods

        private void OnCloseButtonFired()
        {
            m_CloseButton.ButtonFiredResponse -= OnCloseButtonFired;
            Hide(false, m_OnClosed);
        }

        #endregion
    }
}
