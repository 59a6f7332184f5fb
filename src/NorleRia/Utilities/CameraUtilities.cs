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

        /// <summary>
        /// Releases the render texture held in the reference and puts a new one, created, in its
        /// place.
        /// </summary>
        public static void AssignRenderTexture(ref RenderTexture texture, string name, int width, int height, int depth = 24, RenderTextureFormat format = RenderTextureFormat.Default, bool useMipMap = false)
        {
            ReleaseRenderTexture(ref texture);
            texture = new RenderTexture(width, height, depth, format) { name = name, useMipMap = useMipMap };
            texture.Create();
        }
    }
}
