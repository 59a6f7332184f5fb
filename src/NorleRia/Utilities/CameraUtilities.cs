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

        /// <summary>
        /// Renders the parameters' renderers alone, on their layer, through the camera framed on
        /// their bounds, into the render texture, and puts the result on the target renderer.
        /// The renderers go back to their own layers after.
        /// </summary>
        public static void TakeScreenshot(ref RenderTexture texture, CameraUtilityParams parameters)
        {
            Bounds bounds = parameters.Renderers.Count > 0 ? parameters.Renderers[0].bounds : new Bounds(parameters.Camera.transform.position, Vector3.zero);
            foreach (Renderer renderer in parameters.Renderers)
            {
                bounds.Encapsulate(renderer.bounds);
            }
            bounds.size *= parameters.BoundsMultiplier;

            int width = Mathf.Max(1, Mathf.CeilToInt(bounds.size.x * parameters.ResultMultiplier));
            int height = Mathf.Max(1, Mathf.CeilToInt(bounds.size.y * parameters.ResultMultiplier));
            AssignRenderTexture(ref texture, parameters.Name, width, height);

            int[] layers = new int[parameters.Renderers.Count];
            for (int i = 0; i < layers.Length; i++)
            {
                layers[i] = parameters.Renderers[i].gameObject.layer;
                parameters.Renderers[i].gameObject.layer = parameters.Layer;
            }

            Camera camera = parameters.Camera;
            camera.orthographicSize = bounds.extents.y;
            camera.cullingMask = 1 << parameters.Layer;
            camera.transform.position = new Vector3(bounds.center.x, bounds.center.y, camera.transform.position.z);
            camera.targetTexture = texture;
            camera.Render();
            camera.targetTexture = null;

            for (int i = 0; i < layers.Length; i++)
            {
                parameters.Renderers[i].gameObject.layer = layers[i];
            }

            parameters.TargetRenderer.material.mainTexture = texture;
        }
    }
}
