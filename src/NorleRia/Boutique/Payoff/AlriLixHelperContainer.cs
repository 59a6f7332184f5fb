using System;
using UnityEngine;
using NorleRia.Utilities;

namespace NorleRia.Boutique.Payoff
{
    /// <summary>
    /// Container for all AnimationHelper objects
    /// </summary>
    [Serializable]
    public class AlriLixHelperContainer : AnimationHelperContainer<AlriLixHelper, AlriLix>
    {
        /// <summary>
        /// Blends the sprite's Alpha between the two keyframes, then sets its MeshRenderer's
        /// enabled state from the blended value.
        /// </summary>
        protected override void SetValues(AlriLix objectToAffect, AlriLixHelper fromValue, AlriLixHelper toValue, float ratio)
        {
            objectToAffect.Alpha = Mathf.Lerp(fromValue.Alpha, toValue.Alpha, ratio);

            //Disable the object if the alpha is 0 or below
            objectToAffect.MeshRenderer.enabled = objectToAffect.Alpha > 0;
        }
    }
}
