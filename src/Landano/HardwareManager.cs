using UnityEngine;

namespace Landano
{
    /// <summary>
    /// Facts about the device the game runs on.
    /// </summary>
    public class HardwareManager : Singleton<HardwareManager>
    {
        #region Properties

        /// <summary>
        /// True on the studio's own test devices, which run development builds.
        /// </summary>
        public bool IsInternalDevice
        {
            get { return UnityEngine.Debug.isDebugBuild; }
        }

        /// <summary>
        /// The screen's width over its height.
        /// </summary>
        public float ScreenRatio
        {
            get { return (float)Screen.width / Screen.height; }
        }

        #endregion
    }
}
