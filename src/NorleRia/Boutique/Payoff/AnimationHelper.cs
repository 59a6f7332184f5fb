using UnityEngine.Serialization;
using System;
using UnityEngine;

namespace NorleRia.Boutique.Payoff
{
    /// <summary>
    /// Base class for all objects that can be animated during helper animations
    /// </summary>
    /// <typeparam name="T"></typeparam>
    [Serializable]
    public class AnimationHelper<T> where T : UnityEngine.Object
    {
        /// <summary>
        /// Duration in seconds of the segment that ends at this keyframe.
        /// </summary>
        public float Time;
    }
}
