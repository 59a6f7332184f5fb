/*
 * Brings the gift back into the top bar. It shows the gift and plays the ad or gift burst,
 * depending on the context type. The gift's animation containers start only when that burst calls
 * back, and the gift button is enabled once every container finishes.
 */
using NorleRia.Utilities;
using UnityEngine;

namespace NorleRia.Boutique.Payoff
{
    /// <summary>
    /// GiftState for when the original gift is placed back inside the topbar and is fading in
    /// </summary>
    public class GiftInState : GiftState
    {
        [SerializeField]
        private InactivityHintTimelineController m_InactivityHint;

        [SerializeField]
        private AudioClip m_GiftMoveToCenterofScreen;

        public override void OnBegin()
        {
            base.OnBegin();
            m_BoutiquePayoffContext.Gift.SetOnscreen();
            if (m_BoutiquePayoffContext is BoutiqueAdRewardPayoffContext)
            {
                SingletonComponent<TopBarManager>.Instance.DoAdBurst(StartAnimation);
            }
            else
            {
                SingletonComponent<TopBarManager>.Instance.DoGiftBurst(StartAnimation);
            }
            m_InactivityHint.StartInactivityTimer();
        }

        protected override void OnAllAnimationsDone()
        {
            base.OnAllAnimationsDone();
            // Registered only now, so the gift cannot be tapped while it is still animating in.
            m_BoutiquePayoffContext.RegisterGiftButton();
        }

        protected override void StartAnimation()
        {
            base.StartAnimation();

            AudioManager.Instance.PlaySFX( m_GiftMoveToCenterofScreen);
        }
    }
}
