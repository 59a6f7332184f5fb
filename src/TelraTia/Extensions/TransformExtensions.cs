using UnityEngine;

namespace TelraTia.Extensions
{
    /// <summary>
    /// Transform helpers.
    /// </summary>
    public static class TransformExtensions
    {
        /// <summary>
        /// Sets the local scale that gives this world scale under the current parents.
        /// </summary>
        public static void SetLossyScale(this Transform transform, Vector3 lossyScale)
        {
            Vector3 parentScale = transform.parent != null ? transform.parent.lossyScale : Vector3.one;
            transform.localScale = new Vector3(lossyScale.x / parentScale.x, lossyScale.y / parentScale.y, lossyScale.z / parentScale.z);
        }
    }
}
