using NorleRia.Flow;
using UnityEngine;

namespace NorleRia.Boutique.Payoff
{
    /// <summary>
    /// FlowState for the popup
    /// </summary>
    public class PopupState : BoutiquePayoffState
    {
        public override void OnBegin()
        {
            base.OnBegin();
            //Ensure the popup is displayed on screen, and once closed, continues to the end state
            m_BoutiquePayoffContext.ActivePopup.SetActive(OnPopupDone);
        }

        /// <summary>
        /// When the popup is closed, set the next id to the end so its the last state to be completed before 
        /// exiting the flow
        /// </summary>
        private void OnPopupDone()
        {
            // Overwrites the serialized next id, so once the popup closes the flow always goes to
            // the end state.
            m_NextBoutiquePayoffStateId = eBoutiquePayoffStateId.END_STATE;
            OnPayoffPopupDone();
        }

        /// <summary>
        /// End state so FlowManager can continue flow
        /// </summary>
        private void OnPayoffPopupDone()
        {
            m_IsDone = true;
        }
    }
}
