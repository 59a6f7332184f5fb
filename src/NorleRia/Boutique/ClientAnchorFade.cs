/*
 * Fades a client anchor in or out by drawing it with a dedicated camera into a render texture and
 * showing that texture on a renderer whose material alpha is animated. Initialize must run first:
 * it stores the layer and root callbacks, allocates the texture (released in OnDestroy), sizes the
 * camera to the renderer, then hides at once. During a show or hide, the anchor is moved to the
 * "Screenshot" layer and the camera and renderer are enabled while AnimationUpdate lerps the
 * alpha. When the transition ends, the layer returns to "Default" and both are disabled again.
 */
using System;
using UnityEngine;

namespace NorleRia.Boutique
{
    /// <summary>
    /// Stateful class for managing the ClientAnchor reveal
    /// </summary>
    public class ClientAnchorFade : ShowHideBase
    {
        static readonly Vector3 FADE_SIZE = new Vector3(700, 900, 1);

        Action<string> m_ChangeLayer;
        Action<bool> m_ToggleRoot;

        [SerializeField]
        Camera m_FadeCamera;

        [SerializeField]
        Renderer m_FadeRenderer;

        RenderTexture m_FadeRT;

        float m_StartAlpha;
        float m_TargetAlpha;
        Color m_TempColor;

        void OnDestroy()
        {
            Utilities.CameraUtilities.ReleaseRenderTexture(ref m_FadeRT);
        }

        public void Initialize(Action<string> changeLayer, Action<bool> toggleRoot, bool isNewClient)
        {
            base.Initialize();
            m_ChangeLayer = changeLayer;
            m_ToggleRoot = toggleRoot;

            Utilities.CameraUtilities.AssignRenderTexture(ref m_FadeRT, "ClientFadeIn", (int)FADE_SIZE.x, (int)FADE_SIZE.y);

            // Set fade camera to render the render texture and renderer to show the render texture
            m_FadeCamera.targetTexture = m_FadeRT;
            m_FadeRenderer.material.mainTexture = m_FadeRT;

            // Match camera size to the renderer size
            m_FadeCamera.orthographicSize = FADE_SIZE.y / 2 * this.transform.lossyScale.x;
            m_FadeCamera.aspect = FADE_SIZE.x / FADE_SIZE.y;
            m_FadeRenderer.transform.localScale = FADE_SIZE;

            Hide(true);
        }

        protected override void OnShowStart()
        {
            base.OnShowStart();

            SetAlpha(0);
            ChangeLayer("Screenshot");
            // The root is switched on one frame later than the layer change above.
            DelayCall.ByOneFrame(() => { ToggleRoot(true); });

            m_FadeCamera.enabled = true;
            m_FadeRenderer.enabled = true;

            m_StartAlpha = 0;
            m_TargetAlpha = 1;
        }

        protected override void OnHideStart()
        {
            base.OnHideStart();

            SetAlpha(1);
            ChangeLayer("Screenshot");
            DelayCall.ByOneFrame(() => { ToggleRoot(true); });

            m_FadeCamera.enabled = true;
            m_FadeRenderer.enabled = true;

            m_StartAlpha = 1;
            m_TargetAlpha = 0;
        }

        protected override void AnimationUpdate(float ratio)
        {
            base.AnimationUpdate(ratio);
            SetAlpha(Mathf.Lerp(m_StartAlpha, m_TargetAlpha, ratio));
        }

        protected override void OnShown()
        {
            base.OnShown();

            // Once fully shown, the anchor renders directly on the default layer, so the texture
            // path is switched off.
            ChangeLayer("Default");
            SetAlpha(1);
            m_FadeCamera.enabled = false;
            m_FadeRenderer.enabled = false;
        }

        protected override void OnHidden()
        {
            base.OnHidden();

            ChangeLayer("Default");
            // Only a finished hide turns the root off; a show leaves it on.
            ToggleRoot(false);
            SetAlpha(0);
            m_FadeCamera.enabled = false;
            m_FadeRenderer.enabled = false;
        }

        void SetAlpha(float alpha)
        {
            // Only alpha is replaced; the material's colour channels are kept.
            m_TempColor = m_FadeRenderer.material.color;
            m_TempColor.a = alpha;
            m_FadeRenderer.material.color = m_TempColor;
        }

        void ChangeLayer(string layerName)
        {
            // The callback is optional. Layer changes are skipped altogether while the last used
            // action key equals "GO_TO_CLIENT_POPUP", since string.Compare returns 0 on equality.
            if (m_ChangeLayer != null
                && string.Compare(FlowManager.Instance.LastUsedActionKey, "GO_TO_CLIENT_POPUP") != 0)
            {
                m_ChangeLayer.Invoke(layerName);
            }
        }

        void ToggleRoot(bool toggle)
        {
            if (m_ToggleRoot != null)
            {
                m_ToggleRoot.Invoke(toggle);
            }
        }
    }
}
