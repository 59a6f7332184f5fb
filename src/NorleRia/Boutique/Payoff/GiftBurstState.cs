using NorleRia.Flow;
using UnityEngine;

namespace NorleRia.Boutique.Payoff
{
    /// <summary>
    /// FlowState for when the elements such as the gift and the popup
    /// pop on the screen
    /// </summary>
    public class GiftBurstState : BoutiquePayoffState
    {
        [HeaderAttribute("Animations")]
        [SerializeField]
        private TimelineAnimationStarter m_GiftAnimation;

        /// <summary>
        /// Determines if the gift has popped on screen
        /// </summary>
        private bool m_GiftIsDone;

        /// <summary>
        /// Determines if the popup has popped on screen
        /// </summary>
        private bool m_PopupIsDone;

        [SerializeField]
        private AudioClip m_GiftTapSFX;

        [SerializeField]
        private AudioClip m_GiftBurst;

        public override void OnBegin()
        {
            base.OnBegin();

            //Ensure we cannot press on the end gift before it's ready
            m_BoutiquePayoffContext.UnregisterGiftButton();

            // Reset on each begin, because the gift and the popup report back separately.
            m_GiftIsDone = false;
            m_PopupIsDone = false;

            //Play gift animation in timeline
            m_GiftAnimation.Play(OnGiftAnimationDone);

            //Play the popup asset
            m_BoutiquePayoffContext.ActivePopup.DoShowAnimation(OnPopupAnimationDone);

            //Make the gift visible
            m_BoutiquePayoffContext.SetOnScreen();

            // Both sounds start in the same frame.
            AudioManager.Instance.PlaySFX(m_GiftTapSFX);
            AudioManager.Instance.PlaySFX(m_GiftBurst);
        }

        /// <summary>
        /// If done, continue to next stage
        /// </summary>
        private void OnGiftAnimationDone()
        {
            // Stop leaves a Hold-mode director on its last frame. ForceStop stops it in any mode
            // before the gift goes offscreen.
            m_GiftAnimation.ForceStop();
            m_BoutiquePayoffContext.Gift.SetOffscreen();
            m_GiftIsDone = true;
            TryEndState();
        }

        /// <summary>
        /// If done, continue to next stage
        /// </summary>
        private void OnPopupAnimationDone()
        {
            m_PopupIsDone = true;
            TryEndState();
        }

        /// <summary>
        /// End the state if both the gift and the popup are done
        /// </summary>
        private void TryEndState()
        {
            // The gift and the popup can finish in either order. The state ends only after both.
            if(m_PopupIsDone && m_GiftIsDone)
            {
                m_IsDone = true;
            }
        }
    }
}
