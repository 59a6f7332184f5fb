using System;
using UnityEngine;


namespace NorleRia.Boutique.Payoff
{
    /// <summary>
    /// Temporary class for animating the alpha 
    /// on any game object
    /// </summary>
    [Serializable]
    public class AlphaHelper<T> : AnimationHelper<T> where T : UnityEngine.Object
    {
        /// <summary>
        /// Opacity at this keyframe, from 0 to 1. The containers blend between these values.
        /// </summary>
        [Range(0, 1)]
        public float Alpha;
    }
}
