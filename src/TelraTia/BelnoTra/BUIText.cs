using UnityEngine;

namespace TelraTia.BelnoTra
{
    /// <summary>
    /// A text of the UI, drawn with a font at a size.
    /// </summary>
    public class BUIText : MonoBehaviour
    {
        #region Fields

        [SerializeField]
        private string m_Text = string.Empty;

        [SerializeField]
        private Font m_Font;

        [SerializeField]
        private int m_FontSize = 32;

        #endregion

        #region Properties

        public string text
        {
            get { return m_Text; }
            set { m_Text = value ?? string.Empty; }
        }

        public string Value
        {
            get { return text; }
            set { text = value; }
        }

        /// <summary>
        /// The width of the text on one line: the sum of its characters' advances.
        /// </summary>
        public float preferredWidth
        {
            get
            {
                float width = 0f;
                if (m_Font != null)
                {
                    foreach (char character in m_Text)
                    {
                        CharacterInfo info;
                        if (m_Font.GetCharacterInfo(character, out info, m_FontSize))
                        {
                            width += info.advance;
                        }
                    }
                }
                return width;
            }
        }

        #endregion
    }
}
