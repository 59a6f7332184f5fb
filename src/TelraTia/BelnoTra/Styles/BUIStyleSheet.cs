using UnityEngine;

namespace TelraTia.BelnoTra.Styles
{
    /// <summary>
    /// The colours the UI is drawn in.
    /// </summary>
    public class BUIStyleSheet : ScriptableObject
    {
        #region Fields

        [SerializeField]
        private Color32 m_PrimaryColor = new Color32(236, 92, 150, 255);

        #endregion

        #region Properties

        /// <summary>
        /// The main colour of panels and backgrounds.
        /// </summary>
        public Color32 PrimaryColor
        {
            get { return m_PrimaryColor; }
        }

        #endregion
    }
}
