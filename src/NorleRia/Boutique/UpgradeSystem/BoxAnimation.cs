namespace NorleRia.Boutique.UpgradeSystem
{
    using System.Collections;
    using System.Collections.Generic;
    using TelraTia.LandanoAnimations;
    using UnityEngine;

    /// <summary>
    /// Box Animation.
    /// </summary>
    public class BoxAnimation
    {
        /// <summary>
        /// The UPSEL l_ TIME r_ RANGE.
        /// </summary>
        private static readonly MinMaxFloat UPSELL_TIMER_RANGE = new MinMaxFloat(10f, 20f);

        /// <summary>
        /// The box animations.
        /// </summary>
        private LandanoAnimator m_Animator;

        /// <summary>
        /// The idle animation parameters.
        /// </summary>
        private Hashtable m_IdleAnimationParams = new Hashtable();

        /// <summary>
        /// The one shot animation parameters.
        /// </summary>
        private Hashtable m_OneShotAnimationParams = new Hashtable();

        /// <summary>
        /// The m_ on animation complete.
        /// </summary>
        private System.Action m_OnAnimationComplete;

        /// <summary>
        /// The m_ active animators.
        /// </summary>
        private static List<BoxAnimation> m_ActiveAnimators = null;

        /// <summary>
        /// The m_ upsell timer.
        /// </summary>
        private static Timer m_UpsellTimer = new Timer(0f, false);

        /// <summary>
        /// Initializes a new instance of the <see cref="T:NorleRia.Boutique.UpgradeSystem.BoxAnimation"/> class.
        /// </summary>
        /// <param name="animator">Animator.</param>
        public BoxAnimation(LandanoAnimator animator)
        {
            m_Animator = animator;
            // The looping set is kept for idle; the play-once set carries a clip-ended callback so
            // every one-shot returns the box to idle through OnAnimationComplete.
            m_IdleAnimationParams.Add(LandanoAnimator.eAnimationParameters.WRAP_MODE, WrapMode.Loop);
            m_OneShotAnimationParams.Add(LandanoAnimator.eAnimationParameters.WRAP_MODE, WrapMode.Once);
            m_OneShotAnimationParams.Add(
                LandanoAnimator.eAnimationParameters.CLIP_ENDED_CALLBACK,
                new System.Action<string>(this.OnAnimationComplete));

            // Autoplay is off so the idle clip played just below is the only clip started on
            // creation.
            m_Animator.PlayAutomatically = false;

            this.PlayIdleAnimation();
        }

        /// <summary>
        /// The animation identifier.
        /// </summary>
        public enum eAnimationId
        {
            IdleFixe,
            Idle,
            IdleTapUnlock,
            TapGoStore,
            TapUnlock,
        }

        /// <summary>
        /// Finalize instance of the <see cref="T:NorleRia.Boutique.UpgradeSystem.BoxAnimation"/> class.
        /// </summary>
        ~BoxAnimation()
        {
            // Drops this box from the shared tease list.
            this.Clean();
        }

        /// <summary>
        /// Sets the active.
        /// </summary>
        /// <param name="isActive">If set to <c>true</c> is active.</param>
        /// <param name="isLocked">If set to <c>true</c> is locked.</param>
        public void SetActive(bool isActive, bool isLocked)
        {
            if (!isActive)
            {
                this.m_Animator.Stop();
                this.m_Animator.ToggleRoot(false);
            }
            else
            {
                this.m_Animator.ToggleRoot(true);
                this.PlayIdleAnimation();
            }

            // Only a box that is both shown and locked is a tease candidate; hiding it or
            // unlocking it removes it from the list.
            BoxAnimation.UpdateActiveAnimators(this, isLocked && isActive);
        }

        /// <summary>
        /// Plays the idle animation.
        /// </summary>
        public void PlayIdleAnimation()
        {
            // Speed is reset first so a box paused earlier does not start its clip frozen.
            this.SetPaused(false);
            m_Animator.Play(BoxAnimation.eAnimationId.Idle.ToString(), m_IdleAnimationParams);
        }

        /// <summary>
        /// Plays the one shot animation.
        /// </summary>
        /// <param name="animationId">Animation identifier.</param>
        /// <param name="onAnimationComplete">On animation complete.</param>
        public void PlayOneShotAnimation(eAnimationId animationId, System.Action onAnimationComplete = null)
        {
            this.SetPaused(false);
            // A new one-shot replaces any callback still pending from an earlier one.
            this.m_OnAnimationComplete = onAnimationComplete;
            m_Animator.Play(animationId.ToString(), this.m_OneShotAnimationParams);
        }

        /// <summary>
        /// Sets the paused.
        /// </summary>
        /// <param name="isPaused">If set to <c>true</c> is paused.</param>
        public void SetPaused(bool isPaused)
        {
            // Speed 0 pauses the box, and paused boxes are skipped when a tease is picked.
            this.m_Animator.Speed = isPaused ? 0f : 1f;
        }

        /// <summary>
        /// Clean this instance.
        /// </summary>
        public void Clean()
        {
            BoxAnimation.UpdateActiveAnimators(this, false);
        }

        /// <summary>
        /// Ons the animation complete.
        /// </summary>
        /// <param name="lastAnimationName">Last animation name.</param>
        private void OnAnimationComplete(string lastAnimationName)
        {
            // Idle resumes before the caller's callback runs, and that callback fires at most
            // once. It is cleared before it runs, so a one-shot it chains keeps its own callback.
            this.PlayIdleAnimation();

            if (this.m_OnAnimationComplete != null)
            {
                System.Action onAnimationComplete = this.m_OnAnimationComplete;
                this.m_OnAnimationComplete = null;
                onAnimationComplete();
            }
        }

        /// <summary>
        /// Updates the active animators.
        /// </summary>
        /// <param name="animation">Animation.</param>
        /// <param name="isActive">If set to <c>true</c> is active.</param>
        private static void UpdateActiveAnimators(BoxAnimation animation, bool isActive)
        {
            // First use sets up the shared list and starts the timer; removing before adding keeps
            // the timer's update subscribed only once.
            if (m_ActiveAnimators == null)
            {
                m_ActiveAnimators = new List<BoxAnimation>();
                m_UpsellTimer.m_OnDone = OnUpsellTimerDone;

                UpdateRunner.UpdateCallback -= m_UpsellTimer.Update;
                UpdateRunner.UpdateCallback += m_UpsellTimer.Update;
                RestartUpsellTimer();
            }

            if (isActive && !m_ActiveAnimators.Contains(animation))
            {
                m_ActiveAnimators.Add(animation);
            }
            else if (!isActive)
            {
                m_ActiveAnimators.Remove(animation);
            }
        }

        /// <summary>
        /// Ons the upsell timer done.
        /// </summary>
        private static void OnUpsellTimerDone()
        {
            List<BoxAnimation> animations = new List<BoxAnimation>();
            Camera cam = CameraManager.Instance.MainCamera;

            for (int i = 0; i < m_ActiveAnimators.Count; i++)
            {
                // Null entries are removed in place; i-- makes the loop look at the entry that
                // shifted into slot i.
                if (m_ActiveAnimators[i] == null)
                {
                    m_ActiveAnimators.RemoveAt(i);
                    i--;
                    continue;
                }

                if (m_ActiveAnimators[i].m_Animator.Speed > 0)
                {
                    if (m_ActiveAnimators[i].m_Animator.IsPlaying(eAnimationId.Idle.ToString()))
                    {
                        // Viewport coordinates between 0 and 1 on both axes mean the box is on
                        // screen, e.g. (0.5, 0.5) is the centre.
                        Vector3 pos = cam.WorldToViewportPoint(m_ActiveAnimators[i].m_Animator.transform.position);

                        if (pos.x >= 0 && pos.x <= 1 && pos.y >= 0 && pos.y <= 1)
                        {
                            animations.Add(m_ActiveAnimators[i]);
                        }
                    }
                }
            }

            if (animations.Count > 0)
            {
                // At most one box teases per tick, chosen at random among on-screen candidates;
                // with none, the tick only reschedules.
                animations[Random.Range(0, animations.Count)].PlayOneShotAnimation(eAnimationId.IdleTapUnlock);
            }

            RestartUpsellTimer();
        }

        /// <summary>
        /// Restarts the upsell timer.
        /// </summary>
        private static void RestartUpsellTimer()
        {
            // Each tick waits a random 10 to 20 seconds.
            m_UpsellTimer.Start(UPSELL_TIMER_RANGE.GetRandomValue());
        }
    }
}
