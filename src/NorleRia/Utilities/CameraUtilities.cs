using UnityEngine;

namespace NorleRia.Utilities
{
    /// <summary>
    /// Helpers for the render textures that cameras draw into.
    /// </summary>
    public static class CameraUtilities
    {
        /// <summary>
        /// Releases and destroys a render texture and clears the reference.
        /// </summary>
        public static void ReleaseRenderTexture(ref RenderTexture texture)
        {
            if (texture != null)
            {
                texture.Release();
                Object.Destroy(texture);
            }
            texture = null;
        }
    }
}
