using System.Collections.Generic;

namespace TelraTia.Configurations.JSON
{
    /// <summary>
    /// URLs by key; a subclass tells which key applies.
    /// </summary>
    public abstract class UrlMap
    {
        #region Fields

        protected Dictionary<string, string> m_UrlMap = new Dictionary<string, string>();

        #endregion

        #region Protected methods

        /// <summary>
        /// The key of the URL that applies now.
        /// </summary>
        protected abstract string GetKey();

        #endregion
    }
}
