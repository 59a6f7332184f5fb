using NorleRia.Utilities;
using UnityEngine;

namespace NorleRia.Boutique.Payoff
{
    /// <summary>
    /// Base FlowState for when the gift is on screen and showing its different animation states
    /// </summary>
    public class GiftState : BoutiquePayoffState
    {
        /// <summary>
        /// Contains all the animation data for
        /// transform values such as position, rotation and scale
        /// for all of its start-values, values and end-values
        /// </summary>
        [SerializeField]
        private TransformHelperContainer m_TransformContainer;

        /// <summary>
        /// Contains all the animation data for
        /// renderer values such as color and alpha
        /// for all of its start-values, values and end-values
        /// </summary>
        [SerializeField]
        private RendererHelperContainer m_RendererContainer;

        /// <summary>
        /// Contains the alpha information of the open gift
        /// </summary>
        [SerializeField]
        private AtlasSpriteHelperContainer m_GiftAlphaContainer;

        /// <summary>
        /// Contains the alpha information of the glowing portion of the gift 
        /// </summary>
        [SerializeField]
        private AtlasSpriteHelperContainer m_GiftGlowContainer;

        /// <summary>
        /// Only initializes. Each subclass decides when StartAnimation runs.
        /// </summary>
        public override void OnBegin()
        {
            base.OnBegin();
            
            //Set the start value of the helper arrays here
            InitContainers();
        }

        /// <summary>
        /// Runs every frame. Containers that have not started return at once.
        /// </summary>
        public override void UpdateState()
        {
            base.UpdateState();

            //Update helper arrays here
            UpdateContainers();
        }

        /// <summary>
        /// Initializes the containers and its start values
        /// </summary>
        protected virtual void InitContainers()
        {
            //Set the start values for the animations
            m_TransformContainer.Initialize(m_BoutiquePayoffContext.Gift.Anchor);
            // Each container applies its StartValues to its own gift part straight away.
            m_RendererContainer.Initialize(m_BoutiquePayoffContext.Gift.WhiteRenderer);

            m_GiftAlphaContainer.Initialize(m_BoutiquePayoffContext.Gift.Sprite);
            m_GiftGlowContainer.Initialize(m_BoutiquePayoffContext.Gift.GlowSprite);
        }

        /// <summary>
        /// Set all animations to start animating
        /// </summary>
        protected virtual void StartAnimation()
        {
            //Set all animations to start and provide a callback for when each animation is done
            //this is important because each animation is independent from each other
            m_TransformContainer.StartAnimation(Time.time, OnAnimationDone);
            // Each container reports back on its own. Only the last one to finish sees every
            // container idle, so OnAllAnimationsDone runs once per StartAnimation.
            m_RendererContainer.StartAnimation(Time.time, OnAnimationDone);
            m_GiftAlphaContainer.StartAnimation(Time.time, OnAnimationDone);
            m_GiftGlowContainer.StartAnimation(Time.time, OnAnimationDone);
        }

        /// <summary>
        /// Update the animation values for all the containers
        /// </summary>
        protected virtual void UpdateContainers()
        {
            // A container that finishes during this pass is already idle when a later one's
            // callback checks.
            m_TransformContainer.UpdateAnimation();
            m_RendererContainer.UpdateAnimation();
            m_GiftAlphaContainer.UpdateAnimation();
            m_GiftGlowContainer.UpdateAnimation();
        }

        /// <summary>
        /// Validate that all animations are complete
        /// </summary>
        /// <returns></returns>
        protected virtual bool AreAllAnimationsDone()
        {
            // Containers that were never started also count as done.
            return !m_TransformContainer.IsAnimating
                && !m_RendererContainer.IsAnimating
                && !m_GiftAlphaContainer.IsAnimating
                && !m_GiftGlowContainer.IsAnimating;
        }

        /// <summary>
        /// Trigger every time an animation is done
        /// </summary>
        protected void OnAnimationDone()
        {
            if (AreAllAnimationsDone())
            {
                OnAllAnimationsDone();
            }
        }

        /// <summary>
        /// Trigger when all animations are done
        /// </summary>
        protected virtual void OnAllAnimationsDone()
        {

        }
    }
}
