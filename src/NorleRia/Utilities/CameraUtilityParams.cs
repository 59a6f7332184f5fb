using System.Collections.Generic;
using UnityEngine;

namespace NorleRia.Utilities
{
    /// <summary>
    /// What CameraUtilities.TakeScreenshot captures: the camera, the objects under RootObject or
    /// the Renderers (within their renderers' bounds, or ForcedBounds, grown by BoundsMultiplier),
    /// the texture's name, format and size (ResultMultiplier), and the renderer that shows the
    /// capture.
    /// </summary>
    public class CameraUtilityParams
    {
        #region Fields

        public Camera Camera;
        public string TextureName;
        public Transform RootObject;
        public Renderer TargetRenderer;
        /// <summary>
        /// The layer the root's objects are drawn on while captured; -1 leaves their layers.
        /// </summary>
        public int Layer = -1;
        public RenderTextureFormat RenderTexFormat = RenderTextureFormat.Default;
        public CameraUtilities.ePowerOfTwo PowerOfTwo = CameraUtilities.ePowerOfTwo.NONE;
        public Bounds? ForcedBounds;
        public List<Renderer> Renderers;
        public float BoundsMultiplier = 1f;
        public float ResultMultiplier = 1f;

        #endregion

        #region Constructors

        public CameraUtilityParams(Camera camera, string textureName)
        {
            Camera = camera;
            TextureName = textureName;
        }

        #endregion
    }
}
