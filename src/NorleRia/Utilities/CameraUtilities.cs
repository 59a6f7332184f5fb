using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace NorleRia.Utilities
{
    /// <summary>
    /// Helpers for the render textures that cameras draw into.
    /// </summary>
    public static class CameraUtilities
    {
        /// <summary>
        /// Whether a capture's size in pixels is rounded up to a power of two.
        /// </summary>
        public enum ePowerOfTwo
        {
            NONE,
            HIGHER
        }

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

        /// <summary>
        /// Captures the root's objects (or the renderers) into the texture (made anew at the bounds' size in pixels):
        /// the camera is centred on the bounds and draws only their layer into it, the objects'
        /// layers are put back, and the target renderer, if any, shows the capture.
        /// </summary>
        public static void TakeScreenshot(ref RenderTexture texture, CameraUtilityParams param)
        {
            Bounds bounds = param.ForcedBounds ?? (param.Renderers != null ? EncapsulatedBounds(param.Renderers) : param.RootObject.gameObject.GetRendererBounds());
            bounds.size *= param.BoundsMultiplier;
            float pixelsPerUnit = param.ResultMultiplier * Screen.height / (2f * param.Camera.orthographicSize);
            int width = Mathf.Max(1, Mathf.CeilToInt(bounds.size.x * pixelsPerUnit));
            int height = Mathf.Max(1, Mathf.CeilToInt(bounds.size.y * pixelsPerUnit));
            if (param.PowerOfTwo == ePowerOfTwo.HIGHER)
            {
                width = Mathf.NextPowerOfTwo(width);
                height = Mathf.NextPowerOfTwo(height);
            }
            AssignRenderTexture(ref texture, param.TextureName, width, height, 24, param.RenderTexFormat);

            Transform[] objects = param.Renderers != null ? param.Renderers.ConvertAll(x => x.transform).ToArray() : param.RootObject.GetComponentsInChildren<Transform>(true);
            int[] layers = new int[objects.Length];
            for (int i = 0; i < objects.Length; i++)
            {
                layers[i] = objects[i].gameObject.layer;
                if (param.Layer >= 0)
                {
                    objects[i].gameObject.layer = param.Layer;
                }
            }

            Vector3 cameraPosition = param.Camera.transform.position;
            int cullingMask = param.Camera.cullingMask;
            param.Camera.transform.position = new Vector3(bounds.center.x, bounds.center.y, cameraPosition.z);
            param.Camera.cullingMask = param.Layer >= 0 ? 1 << param.Layer : cullingMask;
            param.Camera.targetTexture = texture;
            param.Camera.Render();
            param.Camera.targetTexture = null;
            param.Camera.cullingMask = cullingMask;
            param.Camera.transform.position = cameraPosition;

            for (int i = 0; i < objects.Length; i++)
            {
                objects[i].gameObject.layer = layers[i];
            }

            if (param.TargetRenderer != null)
            {
                param.TargetRenderer.material.mainTexture = texture;
            }
        }

        /// <summary>
        /// Writes the texture as a PNG file at the path with .png added, making its folder.
        /// </summary>
        public static void SaveToFile(Texture2D texture, string path)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllBytes(path + ".png", texture.EncodeToPNG());
        }

        private static Bounds EncapsulatedBounds(List<Renderer> renderers)
        {
            Bounds bounds = renderers[0].bounds;
            foreach (Renderer renderer in renderers)
            {
                bounds.Encapsulate(renderer.bounds);
            }
            return bounds;
        }
    }
}
