using UnityEngine;

namespace TelraTia.NativeUtilities.NativeWebView
{
    /// <summary>
    /// Opens web pages outside the game.
    /// </summary>
    public class NativeWebViewManager : Singleton<NativeWebViewManager>
    {
        #region Public methods

        /// <summary>
        /// Opens the URL in the device's browser; an empty URL opens nothing.
        /// </summary>
        public void OpenNativeWebView(string url)
        {
            if (!string.IsNullOrEmpty(url))
            {
                Application.OpenURL(url);
            }
        }

        #endregion
    }
}
