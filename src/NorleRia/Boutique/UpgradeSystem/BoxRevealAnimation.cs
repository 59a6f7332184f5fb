namespace NorleRia.Boutique.UpgradeSystem
{
    using UnityEngine;
    using UnityEngine.Playables;

    /// <summary>
    /// Box Reveal Animation.
    /// </summary>
    public class BoxRevealAnimation : MonoBehaviour
    {
        /// <summary>
        /// The re v_ tim.
        /// </summary>
        public const float REVEAL_TIME = 2f;

        /// <summary>
        /// The m_ box reveal animation.
        /// </summary>
        private PlayableDirector m_BoxRevealAnimation;

        /// <summary>
        /// Raises the awake event.
        /// </summary>
        private void Awake()
        {
            m_BoxRevealAnimation = this.GetComponent<PlayableDirector>();
            // Hidden on load so the reveal only shows once Play reactivates the object.
            gameObject.SetActive(false);
        }

        /// <summary>
        /// Play this instance.
        /// </summary>
        public void Play()
        {
            this.m_BoxRevealAnimation.gameObject.SetActive(true);
            this.m_BoxRevealAnimation.Play();
        }

        public void OnRevealAnimationComplete()
        {
            // Stopping and hiding returns the object to the state Awake left it in, ready for the
            // next Play.
            this.m_BoxRevealAnimation.Stop();
            gameObject.SetActive(false);
        }
    }
}
