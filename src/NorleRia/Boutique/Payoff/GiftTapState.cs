using UnityEngine;

namespace NorleRia.Boutique.Payoff
{
    /// <summary>
    /// GiftState for when the original gift is popped and plays its first animation on screen
    /// </summary>
    public class GiftTapState : GiftState
    {
        [SerializeField]
        private AudioClip m_GiftTapSFX;

        public override void OnBegin()
        {
            base.OnBegin();
            // Unlike the base class, the animations start as soon as the state begins.
            StartAnimation();
            AudioManager.Instance.PlaySFX(m_GiftTapSFX);
        }
    }
}
