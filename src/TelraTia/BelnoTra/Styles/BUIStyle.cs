using UnityEngine;

namespace TelraTia.BelnoTra.Styles
{
    /// <summary>
    /// The game's UI style: the style sheet at Resources/Styles/BUIStyleSheet, or one with the
    /// default colours when the game ships none.
    /// </summary>
    public class BUIStyle : Singleton<BUIStyle>
    {
        #region Constants

        private const string STYLE_SHEET_PATH = "Styles/BUIStyleSheet";

        #endregion

        #region Fields

        private BUIStyleSheet m_Style = null;

        #endregion

        #region Properties

        public BUIStyleSheet Style
        {
            get { return m_Style; }
        }

        #endregion

        #region Hooks

        protected override void Initialize()
        {
            base.Initialize();

            m_Style = Resources.Load<BUIStyleSheet>(STYLE_SHEET_PATH);
            if (m_Style == null)
            {
                m_Style = ScriptableObject.CreateInstance<BUIStyleSheet>();
            }
        }

        #endregion
    }
}
