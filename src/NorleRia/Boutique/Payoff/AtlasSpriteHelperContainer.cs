using System;
using UnityEngine;
using NorleRia.Utilities;

namespace NorleRia.Boutique.Payoff
{
    /// <summary>
    /// Container for all AnimationHelper objects
    /// </summary>
    [Serializable]
    public class AtlasSpriteHelperContainer : AnimationHelperContainer<AtlasSpriteHelper, AtlasSprite>
    {
        /// <summary>
        /// Blends the sprite's Alpha between the two keyframes, then sets its MeshRenderer's
        /// enabled state from the blended value.
        /// </summary>
        protected override void SetValues(AtlasSprite objectToAffect, AtlasSpriteHelper fromValue, AtlasSpriteHelper toValue, float ratio)
        {
            objectToAffect.Alpha = Mathf.Lerp(fromValue.Alpha, toValue.Alpha, ratio);

            //Disable the object if the alpha is 0 or below
            objectToAffect.MeshRenderer.enabled = objectToAffect.Alpha > 0;
        }
    }
}
