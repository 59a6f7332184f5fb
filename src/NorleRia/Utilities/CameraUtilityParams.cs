using System.Collections.Generic;
using UnityEngine;

namespace NorleRia.Utilities
{
    /// <summary>
    /// What CameraUtilities.TakeScreenshot shoots: the camera and the name of its render texture,
    /// the renderers and the layer they are shot on, the renderer that shows the result, and how
    /// much larger than the renderers' bounds the shot and its texture are.
    /// </summary>
    public class CameraUtilityParams
    {
        #region Constructors

        public CameraUtilityParams(Camera camera, string name)
        {
            Camera = camera;
            Name = name;
        }

        #endregion

        #region Properties

        public Camera Camera { get; private set; }

        public string Name { get; private set; }

        public List<Renderer> Renderers { get; set; }

        public int Layer { get; set; }

        public Renderer TargetRenderer { get; set; }

        public float BoundsMultiplier { get; set; } = 1f;

        public float ResultMultiplier { get; set; } = 1f;

        #endregion
    }
}
