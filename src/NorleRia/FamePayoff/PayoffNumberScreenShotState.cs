/*
 * Captures the fame counter into a render texture, shows it on a quad and bounces it with a VFX
 * while a sound plays. The capture uses whichever counter anchor, normal or wide, is active in the
 * hierarchy. The texture is released when the VFX finishes or on skip, but the state itself only
 * completes when the callback component fires EndState.
 */
using NorleRia.Dressup.Progression.VFX;
using NorleRia.Utilities;
using System.Collections.Generic;
using UnityEngine;

namespace NorleRia.FamePayoff
{
    public class PayoffNumberScreenShotState : FamePayoffState
    {
        [SerializeField]
        private GameObject m_ScreenshotAnchor;
        [SerializeField]
        private GameObject m_ScreenshotAnchorWide;
        [SerializeField]
        private MeshRenderer m_ScreenshotQuad;
        [SerializeField]
        private Camera m_ScreenshotCamera;
        private RenderTexture m_ScreenshotRenderTexture;
        [SerializeField]
        private VFXController m_ScreenshotBounceVFX;

        [SerializeField]
        private CallBackComponent m_StateCompleteComponent;

        [Header("Audio")]
        [SerializeField]
        private AudioClip m_TallyBounceSFX;
        public override void Initialize(Dictionary<string, object> parameters)
        {
            base.Initialize(parameters);

            m_ScreenshotBounceVFX.Initialize();
            // EndState is the only path that sets m_IsDone in this state.
            m_StateCompleteComponent.CallBack += EndState;
            // The quad stays hidden until OnBegin has a capture to show.
            m_ScreenshotQuad.gameObject.SetActive(false);
        }

        public override void OnBegin()
        {
            base.OnBegin();

            m_ScreenshotQuad.gameObject.SetActive(true);

            if (m_ScreenshotAnchor.activeInHierarchy)
                TakeScreenshot(m_ScreenshotAnchor);
            else
                TakeScreenshot(m_ScreenshotAnchorWide);

            m_ScreenshotBounceVFX.PlayEffect(OnVFXDone);

            AudioManager.Instance.PlaySFX(m_TallyBounceSFX);
        }

        public override string GetNextStateId()
        {
            return eFamePayoffStateId.PAYOFF_TYPE_TEXT;
        }

        public override void SkipState()
        {
            // The VFX is skipped only while this state is current; the callback is unsubscribed
            // either way, so a later fire cannot mark the state done.
            if (m_FamePayoffContext.CurrentState == this)
                m_ScreenshotBounceVFX.SkipVFX();

            m_StateCompleteComponent.CallBack -= EndState;
            m_ScreenshotQuad.gameObject.SetActive(false);
            CameraUtilities.ReleaseRenderTexture(ref m_ScreenshotRenderTexture);
        }

        private void TakeScreenshot(GameObject screenshotAnchor)
        {
            Bounds screenshotBounds = screenshotAnchor.GetRendererBounds();
            CameraUtilityParams screenshotParams = new CameraUtilityParams(m_ScreenshotCamera, "Fame Count");
            screenshotParams.RootObject = screenshotAnchor.transform;
            // Adds two units to every axis, so 3 by 1 becomes 5 by 3, and the quad is scaled to
            // match.
            screenshotBounds.size += Vector3.one * 2.0f;
            screenshotParams.ForcedBounds = screenshotBounds;

            CameraUtilities.TakeScreenshot(ref m_ScreenshotRenderTexture, screenshotParams);


            m_ScreenshotQuad.material.SetTexture("_MainTex", m_ScreenshotRenderTexture);

            m_ScreenshotQuad.transform.localScale = screenshotBounds.size;

            Vector3 quadPosition       = screenshotAnchor.transform.position;
            // The quad's parent is moved to the anchor's position, one unit less on z.
            quadPosition.z -= 1.0f;
            m_ScreenshotQuad.transform.parent.position = quadPosition;
        }

        private void EndState() 
        {
            m_StateCompleteComponent.CallBack -= EndState;
            m_IsDone = true;
        }

        private void OnVFXDone()
        {
           CameraUtilities.ReleaseRenderTexture(ref m_ScreenshotRenderTexture);
        }
    }
}
