/*
 * Fades the alpha of a list of renderers' material colours, either at once or over m_FadeTime
 * through InterpolateValue.Animate. Both paths first stop any running fade, then write through
 * ApplyAlpha, which also records the alpha so that the next fade starts from it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace NorleRia.Utilities
{
    /// <summary>
    /// Fades the alpha of a set of renderers over m_FadeTime seconds.
    /// </summary>
    public class AssetFadeUtility : MonoBehaviour
    {
        #region Fields

        [SerializeField]
        private List<Renderer> m_Renderers = new List<Renderer>();

        [SerializeField]
        private float m_FadeTime = 0.3f;

        private float m_Alpha = 1f;

        #endregion

        #region Properties

        public float Alpha
        {
            get { return m_Alpha; }
        }

        #endregion

        #region Public methods

        public void SetAlpha(float alpha)
        {
            // Stopping a running fade keeps its later steps from overwriting this alpha.
            StopAllCoroutines();
            ApplyAlpha(alpha);
        }

        /// <summary>
        /// Fades from the current alpha to that one, then calls onDone.
        /// </summary>
        public void FadeTo(float alpha, Action onDone)
        {
            StopAllCoroutines();
            // The start is captured before the fade so each step lerps from it rather than from
            // m_Alpha, which every step changes; fading 1 to 0 with r = 0.5 applies 0.5.
            float from = m_Alpha;
            StartCoroutine(InterpolateValue.Animate(m_FadeTime, r => ApplyAlpha(Mathf.Lerp(from, alpha, r)), onDone));
        }

        #endregion

        #region Private methods

        private void ApplyAlpha(float alpha)
        {
            m_Alpha = alpha;
            foreach (Renderer renderer in m_Renderers)
            {
                Color color = renderer.material.color;
                // Only alpha changes; the colour's red, green and blue are kept.
                color.a = alpha;
                renderer.material.color = color;
            }
        }

        #endregion
    }
}
