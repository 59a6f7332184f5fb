using UnityEngine;

namespace NorleRia.Boutique.Payoff
{
    /// <summary>
    /// The context the boutique payoff states share: the gift and the popup they animate. The
    /// boutique state that runs the payoff starts it at START_STATE; once the flow has passed its
    /// end state it is done. A tap on the registered gift moves the flow to the state after the
    /// current one.
    /// </summary>
    public class BaseBoutiquePayoffContext : Context
    {
        #region Fields

        [SerializeField]
        private PayoffGift m_Gift;

        [SerializeField]
        private PayoffPopup m_Popup;

        #endregion

        #region Properties

        public PayoffGift Gift
        {
            get { return m_Gift; }
        }

        /// <summary>
        /// The popup that shows the reward.
        /// </summary>
        public PayoffPopup ActivePopup
        {
            get { return m_Popup; }
        }

        /// <summary>
        /// True when no payoff state runs: before StartFlow, and once the end state is passed.
        /// </summary>
        public bool IsFlowDone
        {
            get { return CurrentState == null; }
        }

        #endregion

        #region Public methods

        public void StartFlow()
        {
            SetCurrentState(eBoutiquePayoffStateId.START_STATE);
        }

        /// <summary>
        /// The gift and the popup start hidden.
        /// </summary>
        public void SetStartVisuals()
        {
            m_Gift.SetOffscreen();
            m_Popup.Hide(true);
        }

        /// <summary>
        /// Makes the gift visible.
        /// </summary>
        public void SetOnScreen()
        {
            m_Gift.SetOnscreen();
        }

        public void RegisterGiftButton()
        {
            m_Gift.Button.ButtonFiredResponse -= OnGiftTapped;
            m_Gift.Button.ButtonFiredResponse += OnGiftTapped;
        }

        public void UnregisterGiftButton()
        {
            m_Gift.Button.ButtonFiredResponse -= OnGiftTapped;
        }

        #endregion

        #region Private methods

        private void OnGiftTapped()
        {
            SetCurrentState(CurrentState.GetNextStateId());
        }

        #endregion
    }
}
