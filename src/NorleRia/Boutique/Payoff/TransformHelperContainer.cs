/*
 * Moves, rotates and scales a transform in local space between two TransformHelper keyframes at
 * the given ratio.
 */
using System;
using UnityEngine;
using NorleRia.Utilities;

namespace NorleRia.Boutique.Payoff
{
    /// <summary>
    /// Container for all AnimationHelper objects
    /// </summary>
    [Serializable]
    public class TransformHelperContainer : AnimationHelperContainer<TransformHelper, Transform>
    {
        protected override void SetValues(Transform objectToAffect, TransformHelper fromValue, TransformHelper toValue, float ratio)
        {
            objectToAffect.localPosition = Vector3.Lerp(fromValue.Position, toValue.Position, ratio);
            // Euler angles lerp per axis: z from 0 to 90 at ratio 0.5 gives 45, and 0 to 350 turns
            // the long way.
            objectToAffect.localEulerAngles = Vector3.Lerp(fromValue.Rotation, toValue.Rotation, ratio);
            objectToAffect.localScale = Vector3.Lerp(fromValue.Scale, toValue.Scale, ratio);
        }
    }
}
