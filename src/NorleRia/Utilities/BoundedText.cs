/*
 * Wraps text for the TextMesh on this same object. UpdateText runs the text through Wrap only when
 * the line limit is positive. The other members read or colour that same TextMesh, which is
 * fetched anew on each access.
 */
using System.Text;
using UnityEngine;

namespace NorleRia.Utilities
{
    /// <summary>
    /// Text kept within a width: the TextMesh on this object gets the text wrapped at word
    /// boundaries to m_MaxLineLength characters a line (0: no wrap).
    /// </summary>
    [RequireComponent(typeof(TextMesh))]
    public class BoundedText : MonoBehaviour
    {
        #region Fields

        [SerializeField]
        private int m_MaxLineLength;

        #endregion

        #region Properties

        /// <summary>
        /// The text shown, as wrapped.
        /// </summary>
        public string CurrentText
        {
            get { return TextMesh.text; }
        }

        private TextMesh TextMesh
        {
            get { return GetComponent<TextMesh>(); }
        }

        #endregion

        #region Public methods

        public void UpdateText(string text)
        {
            // A null text becomes empty only on the wrapping path; with a limit of 0 the text is
            // passed through as given.
            TextMesh.text = m_MaxLineLength > 0 ? Wrap(text ?? string.Empty) : text;
        }

        public void SetTextColor(Color color)
        {
            TextMesh.color = color;
        }

        #endregion

        #region Private methods

        private string Wrap(string text)
        {
            StringBuilder result = new StringBuilder();
            int lineLength = 0;
            foreach (string word in text.Split(' '))
            {
                // A line breaks only when it already holds a word, so a word longer than the limit
                // stays whole on its own line. For example, with a limit of 10, "big red hat"
                // gives "big red" (7), then "hat" (7+1+3=11>10) on a new line.
                if (lineLength > 0 && lineLength + 1 + word.Length > m_MaxLineLength)
                {
                    result.Append('\n');
                    lineLength = 0;
                }
                else if (lineLength > 0)
                {
                    result.Append(' ');
                    lineLength++;
                }
                result.Append(word);
                lineLength += word.Length;
            }
            return result.ToString();
        }

        #endregion
    }
}
