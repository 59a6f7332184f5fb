using System;
using System.Collections;
using System.Collections.Generic;
using NorleRia.Flow;
using NorleRia.Utilities;
using UnityEngine;

namespace NorleRia.Dressup
{
    /// <summary>
    /// The dress-up's payoff once the request is completed: the client plays the payoff clip for
    /// the request's hashtags the outfit met, then poses for the post's pictures, one saved under
    /// each screenshot key; then the view's closing goes on.
    /// </summary>
    public class PayoffState : FlowState
    {
        #region Fields

        [Tooltip("Takes the client's pictures.")]
        [SerializeField]
        private Camera m_PhotoCamera;

        private Action m_OnDone;

        #endregion

        #region Public methods

        /// <summary>
        /// Starts the payoff; onDone is called at its end.
        /// </summary>
        public void InitializePayoffState(Action onDone)
        {
            m_OnDone = onDone;
            DressupContext context = (DressupContext)m_CurrentContext;
            StartCoroutine(PlayPayoff(context.Character, context.Progression.GetSoftRequirementTotal()));
        }

        #endregion

        #region State overrides

        public override void AssignContext(Context context)
        {
            base.AssignContext(context);
            StateId = eDressupStateId.PAYOFF_STATE;
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Each pose is held for its clip's length before its picture is taken.
        /// </summary>
        private IEnumerator PlayPayoff(Character character, int hashtagUsed)
        {
            bool isPayoffPlayed = false;
            character.AnimationComponent.PlayDressUpPayoff(hashtagUsed, x => isPayoffPlayed = true);
            yield return new WaitUntil(() => isPayoffPlayed);

            List<string> poses = character.AnimationComponent.GetRandomizedPhotoPoses(hashtagUsed);
            for (int i = 0; i < poses.Count; i++)
            {
                character.AnimationComponent.PlayPhotoPose(poses[i]);
                yield return new WaitForSeconds(character.PartCache.LandanoAnimator.GetAnimationClip(poses[i], true).length);
                RenderTexture photo = null;
                CameraUtilities.TakeScreenshot(ref photo, new CameraUtilityParams(m_PhotoCamera, poses[i]) { RootObject = character.transform });
                FlowManager.Instance.SaveScreenshot(FlowManager.SCREENSHOT_KEYS[i], photo);
            }

            m_IsDone = true;
            m_OnDone();
        }

        #endregion
    }
}
