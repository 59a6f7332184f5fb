using System;
using UnityEngine;


namespace NorleRia.Boutique.Payoff
{
    /// <summary>
    /// Temporary class for animating the transform 
    /// on any game object
    /// </summary>
    [Serializable]
    public class TransformHelper : TransformHelper<Transform>
    {
    }

    /// <summary>
    /// Temporary class for animating the position, rotation, and scale 
    /// on any game object
    /// </summary>
    [Serializable]
    public class TransformHelper<T> : AnimationHelper<T> where T : Transform
    {
        /// <summary>
        /// Local-space values. Rotation is blended per Euler component, so going from 350 to 10
        /// turns the long way, through 180.
        /// </summary>
        public Vector3 Position;
        public Vector3 Rotation;
        public Vector3 Scale;
    }
}
