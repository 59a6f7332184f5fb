using System.Collections.Generic;
using NorleRia.Dressup;
using NorleRia.Utilities;
using UnityEngine;

namespace NorleRia.Boutique
{
    /// <summary>
    /// This class animates a character to the top of the screen
	/// By moving it up and down along with its anchor
    /// </summary>
    public class ClientRequestTransition : MonoBehaviour
    {
        #region VARIABLES
        /// <summary>
        /// Depth of the client anchor during the transition
        /// </summary>
        private const float TRANSITION_DEPTH = -40f;

        /// <summary>
        /// Layers captured in the screenshot taken when the transition starts
        /// </summary>
        private static readonly List<string> START_SCREENSHOT_LAYERS = new List<string>() { "Default", "ClothingLayer" };

        /// <summary>
        /// Callback for when the transition is complete
        /// </summary>
        private System.Action m_OnDone;

        /// <summary>
        /// Ammount of time it takes to complete the animation
        /// </summary>
        [SerializeField]
        [HeaderAttribute("Client Animation")]
        private float m_TransitionTime;

        /// <summary>
        /// Target position of the client as it slides up to be displayed
        /// on the top of the screen
        /// </summary>
        [SerializeField]
        private Vector3 m_TargetPosition;

        /// <summary>
        /// Target scale of the character
        /// </summary>
        [SerializeField]
        private Vector3 m_TargetScale;

        /// <summary>
        /// What kind of tween the UI will animate at
        /// </summary>
        [SerializeField]
        private InterpolateValue.EaseType m_EaseType;

        /// <summary>
        /// Plays once when the transition starts.
        /// </summary>
        [SerializeField]
        [HeaderAttribute("Audio")]
        private AudioClip m_TransitionSFX;

        // animation vars
        /// <summary>
        /// Whether the animation is animating
        /// </summary>
        private bool m_IsAnimating;

        /// <summary>
        /// Client anchor to be animated
        /// </summary>
        private ClientAnchor m_ClientAnchor;

        /// <summary>
        /// Helper var
        /// Current time of the animation
        /// </summary>
        private float m_CurrentTime;

        /// <summary>
        /// Helper var
        /// Start position of the client anchor
        /// </summary>
        private Vector3 m_StartPosition;

        /// <summary>
        /// Start Scale of the client anchor
        /// </summary>
        private Vector3 m_StartScale;

        /// <summary>
        /// Helper var
        /// Target scale of the client anchor: m_TargetScale compensated for the anchor's scale
        /// </summary>
        private Vector3 m_AnchorTargetScale;
        #endregion

        /// <summary>
        /// Update
        /// </summary>
        private void Update()
        {
            if (m_IsAnimating)
            {
                UpdateTransition();
            }
        }

        /// <summary>
        /// Start the character transition to the top of the screen
        /// </summary>
        /// <param name="clientAnchor"></param>
        public void StartTransition(ClientAnchor clientAnchor, System.Action onDone)
        {
            m_OnDone = onDone;
            m_ClientAnchor = clientAnchor; 

            m_StartScale = m_ClientAnchor.transform.localScale;
            // Compensates for the anchor's own scale. Example: a target of 1 with an AnchorScale
            // of 2 gives 0.5.
            m_AnchorTargetScale = m_TargetScale;
            m_AnchorTargetScale.x /= m_ClientAnchor.AnchorScale.x;
            m_AnchorTargetScale.y /= m_ClientAnchor.AnchorScale.y;

            // Goes through screen space so the client keeps its on-screen spot when it moves from
            // the main camera to the GUI camera.
            var worldPosition = clientAnchor.transform.position;
            worldPosition = CameraManager.Instance.MainCamera.WorldToScreenPoint(worldPosition);
            worldPosition = CameraManager.Instance.GUICamera.ScreenToWorldPoint(worldPosition);
            worldPosition.z = TRANSITION_DEPTH;
            clientAnchor.transform.position = worldPosition;

            // Captured after the move, so the slide starts from the converted position.
            m_StartPosition = m_ClientAnchor.transform.position;

            //Validate if the layer needs updated to UI
            clientAnchor.ChangeLayer("UI");

            //we need to know how far the character has to travel by ...
            //finding the difference between the height of the bounding box of the client and ...
            //the target y position of the anchor
            m_TargetPosition = GetTargetPosition();

            //reset timer
            m_CurrentTime = 0;

            //Deactivate the bubble
            m_ClientAnchor.HideBubble();

            //Animate!
            m_IsAnimating = true;

            SingletonComponent<CellphoneAnimator>.Instance.Hide(false);

            // When client pops to the middle of screen.
            // Take screen shot to be used for transitioning back.
            FlowManager.Instance.SaveScreenshot(
                FlowManager.eScreenShotKey.START,
                SingletonComponent<SceneTransitionManager>.Instance.TakeScreenshot(START_SCREENSHOT_LAYERS),
                SingletonComponent<SceneTransitionManager>.Instance.ReleaseScreenShots
            );

            // Starts together with the slide.
            AudioManager.Instance.PlaySFX(m_TransitionSFX);
        }


        /// <summary>
        /// Get the world position of the client being animated
        /// </summary>
        /// <returns></returns>
        private Vector3 GetTargetPosition()
        {
            var targetPosition = m_TargetPosition;

            // The target scale is applied only to measure the bounds, then restored so the slide
            // starts at the original scale.
            m_ClientAnchor.transform.localScale = m_AnchorTargetScale;

            float max = m_ClientAnchor.Character.gameObject.GetRendererBounds().max.y;

            m_ClientAnchor.transform.localScale = m_StartScale;

            //This pushes the client anchor of the character to a position where the head of the target is at the height of the fixed Y coordinate
            targetPosition.y = 250f - (max - m_ClientAnchor.transform.position.y);
            // Example: a scaled top at 120 with the anchor at 20 puts the head 100 above the
            // anchor, so the anchor aims for y = 150 and the top reaches 250.
            targetPosition.z = TRANSITION_DEPTH;

            return targetPosition;
        }

        /// <summary>
        ///  Called in update
        ///  Animate the transition between the start and the target positions
        /// </summary>
        private void UpdateTransition()
        {
            //update time
            m_CurrentTime += Time.deltaTime;

            // Clamp01 makes the last frame land on the target. LerpUnclamped lets an ease curve
            // overshoot on the way.
            m_ClientAnchor.transform.position = Vector3.LerpUnclamped(m_StartPosition, m_TargetPosition, InterpolateValue.GetValue(m_EaseType, Mathf.Clamp01(m_CurrentTime / m_TransitionTime)));
            m_ClientAnchor.transform.localScale = Vector3.LerpUnclamped(m_StartScale, m_AnchorTargetScale, InterpolateValue.GetValue(m_EaseType, Mathf.Clamp01(m_CurrentTime / m_TransitionTime)));

            //if the time has exceeded the total time, we are done.
            if (m_CurrentTime >= m_TransitionTime)
            {
                // Reached on the first frame at or past m_TransitionTime, after the final pose has
                // been set above.
                OnTransitionDone();
            }
        }

        /// <summary>
        /// OnTransition Done
        /// Reset variables and exit view
        /// </summary>
        private void OnTransitionDone()
        {
            m_IsAnimating = false;

            // The character transform is reset before the callback, so the closing sequence
            // continues with it already reset.
            CharacterManager.Instance.ResetCharacterTransform(m_ClientAnchor.Request.AnchorName, true);

            if (m_OnDone != null)
            {
                m_OnDone();
            }
        }
    }
}
