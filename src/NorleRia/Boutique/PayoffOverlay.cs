/*
 * Drives an overlay material with two independent tweens. Alpha fades the whole overlay in and
 * out, and a ratio opens or closes an aperture around a payoff item. Show and Hide run a
 * four-value state machine, and only the alpha tween moves it to SHOWN or HIDDEN. RevealItem,
 * HideItem and SetOrigin feed the shader values _Ratio, _Size and _Origin. Update advances both
 * tweens each frame by elapsed time over their durations and reports when each lands on its
 * target.
 */
using System;
using UnityEngine;

namespace NorleRia.Boutique
{
	public class PayoffOverlay : MonoBehaviour
    {
        public enum eState
        {
            SHOWING,
            SHOWN,
            HIDING,
            HIDDEN
        }

		Action				m_OnBegin;

        [SerializeField]
        private Renderer m_Renderer;

        [Header("Reveal")]
        [SerializeField]
        private float m_RatioTime;

        private float m_StartRatio;
        private float m_CurrentRatio;
        private float m_TargetRatio;
        private float m_RatioStartTime;

        [Header("Alpha")]
        [SerializeField]
        [Range(0F, 1F)]
        private float m_MaxAlpha;

        [SerializeField]
        private float m_AlphaTime;

        private float m_StartAlpha;
        private float m_CurrentAlpha;
        private float m_TargetAlpha;
        private float m_AlphaStartTime;

        /// <summary>
        /// Starts as SHOWING, the enum's default value, so the Hide(true) in Awake is not skipped
        /// and leaves the overlay HIDDEN.
        /// </summary>
        private eState m_State;
        private System.Action m_OnHidden;

        private Vector4 m_TempV4 = Vector4.zero;
        private Color m_TempColor;

        public eState CurrentState
        {
            get { return m_State; }
        }

        private void Awake()
        {
            Hide(true);
        }

        private void Update()
        {
            if (!Mathf.Approximately(m_CurrentAlpha, m_TargetAlpha))
            {
                // Mathf.Lerp clamps its factor to 0..1, so the value lands exactly on the target.
                // With m_AlphaTime 0.5 and m_MaxAlpha 0.8, alpha is 0.4 at 0.25 s and 0.8 from 0.5
                // s on.
                m_CurrentAlpha = Mathf.Lerp(m_StartAlpha, m_TargetAlpha, (Time.time - m_AlphaStartTime) / m_AlphaTime);
                SetAlpha(m_CurrentAlpha);

                if (Mathf.Approximately(m_CurrentAlpha, m_TargetAlpha))
                {
                    OnAlphaReachedTarget(m_TargetAlpha);
                }
            }

            if (!Mathf.Approximately(m_CurrentRatio, m_TargetRatio))
            {
                m_CurrentRatio = Mathf.Lerp(m_StartRatio, m_TargetRatio, (Time.time - m_RatioStartTime) / m_RatioTime);
                SetRatio(m_CurrentRatio);

                if (Mathf.Approximately(m_CurrentRatio, m_TargetRatio))
                {
                    OnRatioReachedTarget(m_TargetRatio);
                }
            }
        }

        public void Initialize(System.Action onBegin = null)
        {
			m_OnBegin = onBegin;
            m_CurrentAlpha = 0f;
            m_CurrentRatio = 0f;
            SetAlpha(0f);
            SetRatio(0f);
        }

        public void Show()
        {
            // Ignored while already showing or shown, so the fade and onBegin do not restart.
            if (m_State == eState.SHOWING || m_State == eState.SHOWN)
                return;

            m_State = eState.SHOWING;

            m_StartAlpha = m_CurrentAlpha = 0f;
            m_TargetAlpha = m_MaxAlpha;
            m_AlphaStartTime = Time.time;

            SetAlpha(0f);
            SetRatio(0f);

            m_Renderer.enabled = true;
            // On the UI layer while fading in; RevealItem and HideItem move it back to Default.
            m_Renderer.gameObject.layer = LayerMask.NameToLayer("UI");

            if( m_OnBegin != null)
            {
                m_OnBegin();
            }
        }

        public void RevealItem(Vector2 size, bool immediate = false)
        {
            SetAperture(size);

            if (immediate)
            {
                SetRatio(1f);
            }
            else
            {
                // A tweened reveal always restarts from a closed aperture.
                m_StartRatio = m_CurrentRatio = 0f;
                m_TargetRatio = 1f;
                m_RatioStartTime = Time.time;
            }

			m_Renderer.gameObject.layer = LayerMask.NameToLayer("Default");
        }

        public void HideItem(bool immediate = false)
        {
			m_Renderer.gameObject.layer = LayerMask.NameToLayer("Default");

            // Already closed, or asked for immediately: snaps to 0 without a tween.
            if (immediate || Mathf.Approximately(m_CurrentRatio,0f) )
            {
                SetRatio(0f);
            }
            else
            {
                // Otherwise the close tween restarts from fully open, whatever the current ratio.
                m_StartRatio = m_CurrentRatio = 1f;
                m_TargetRatio = 0f;
                m_RatioStartTime = Time.time;
            }
        }

        public void SetOrigin(Vector3 worldPosition)
        {
            // The Vector3 converts to a Vector4 with w set to 0.
            m_TempV4 = worldPosition;

            m_Renderer.material.SetVector("_Origin", m_TempV4);
        }

        public void Hide(bool immediate = false, System.Action onHidden = null)
        {
            // Ignored while hidden or hiding, which keeps the first onHidden callback.
            if (m_State == eState.HIDDEN || m_State == eState.HIDING)
                return;

            m_OnHidden = onHidden;

            if (immediate)
            {
                OnHidden();
            }
            else
            {
                m_State = eState.HIDING;

                // A fade-out always starts from m_MaxAlpha, even if a fade-in was only partway.
                m_StartAlpha = m_CurrentAlpha = m_MaxAlpha;
                m_TargetAlpha = 0f;
                m_AlphaStartTime = Time.time;
            }
        }

        private void SetAperture(Vector2 size)
        {
            m_Renderer.material.SetVector("_Size", size);
        }

        private void SetRatio(float ratio)
        {
            m_Renderer.material.SetFloat("_Ratio", ratio);
        }

        private void SetAlpha(float alpha)
        {
            // Color is a struct, so the alpha is changed on a copy that is then written back.
            m_TempColor = m_Renderer.material.color;
            m_TempColor.a = alpha;

            m_Renderer.material.color = m_TempColor;
        }

        private void OnAlphaReachedTarget(float alpha)
        {
            SetAlpha(alpha);

            // A zero target means a fade-out finished, and any positive target means a fade-in
            // finished.
            if (alpha <= 0f)
            {
                OnHidden();
            }
            else
            {
                OnShown();
            }
        }

        private void OnRatioReachedTarget(float ratio)
        {
            SetRatio(ratio);
        }

        private void OnHidden()
        {
            m_State = eState.HIDDEN;
            m_Renderer.enabled = false;

            // The callback runs once and is then cleared.
            if (m_OnHidden != null)
            {
                m_OnHidden();
                m_OnHidden = null;
            }
        }

        private void OnShown()
        {
            m_State = eState.SHOWN;
        }
    }
}
