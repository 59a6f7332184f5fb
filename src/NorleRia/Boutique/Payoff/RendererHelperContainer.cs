/*
 * Fades a renderer by lerping only its material colour's alpha, and disables the renderer once
 * alpha reaches zero.
 */
using System;
using UnityEngine;

namespace NorleRia.Boutique.Payoff
{
    /// <summary>
    /// Container for all AnimationHelper objects
    /// </summary>
    [Serializable]
    public class RendererHelperContainer : AnimationHelperContainer<RendererHelper, Renderer>
    {
        //Cached temp color
        private Color m_TempColor;

        protected override void SetValues(Renderer objectToAffect, RendererHelper fromValue, RendererHelper toValue, float ratio)
        {
            // Color is a struct, so it is copied, its alpha is set and it is written back; alpha 0
            // to 1 at ratio 0.25 gives 0.25.
            m_TempColor = objectToAffect.material.color;
            m_TempColor.a = Mathf.Lerp(fromValue.Alpha, toValue.Alpha, ratio);
            objectToAffect.material.color = m_TempColor;

            objectToAffect.enabled = m_TempColor.a > 0;
        }
    }
}
