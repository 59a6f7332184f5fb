using System;
using System.Collections.Generic;
using UnityEngine;

namespace NorleRia.Utilities
{
    /// <summary>
    /// Types a text into a TextMesh, m_Frequency characters a second, as its owner calls
    /// UpdateText every frame. Rich-text tags appear whole; each special character raises
    /// OnSpecialCharacterShown with its ordinal among the special characters.
    /// </summary>
    public class TextTypewriterEffect
    {
        #region Fields

        private readonly string m_Text;
        private readonly TextMesh m_TextMesh;
        private readonly float m_Frequency;
        private readonly Action m_OnDone;
        private readonly Action m_OnSkip;
        private readonly List<char> m_SpecialCharacters = new List<char>();

        private int m_Index;
        private int m_SpecialCount;
        private float m_Time;
        private bool m_IsTyping;
        private bool m_IsPaused;

        #endregion

        #region Events

        public event Action<int> OnSpecialCharacterShown;

        #endregion

        #region Constructors

        public TextTypewriterEffect(string text, TextMesh textMesh, float frequency, Action onDone, Action onSkip)
        {
            m_Text = text ?? string.Empty;
            m_TextMesh = textMesh;
            m_Frequency = frequency;
            m_OnDone = onDone;
            m_OnSkip = onSkip;
        }

        #endregion

        #region Properties

        public List<char> SpecialCharacters
        {
            get { return m_SpecialCharacters; }
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Starts typing from the first character.
        /// </summary>
        public void ShowText()
        {
            ClearText();
            m_IsTyping = true;
            m_IsPaused = false;
        }

        public void ClearText()
        {
            m_Index = 0;
            m_SpecialCount = 0;
            m_Time = 0f;
            m_IsTyping = false;
            m_TextMesh.text = string.Empty;
        }

        public void Pause(bool isPaused)
        {
            m_IsPaused = isPaused;
        }

        /// <summary>
        /// Shows the whole text at once; with callOnSkip, the skip callback follows.
        /// </summary>
        public void Skip(bool callOnSkip)
        {
            m_IsTyping = false;
            m_Index = m_Text.Length;
            m_TextMesh.text = m_Text;
            if (callOnSkip && m_OnSkip != null)
            {
                m_OnSkip();
            }
        }

        /// <summary>
        /// Types the characters due by now; the done callback follows the last.
        /// </summary>
        public void UpdateText()
        {
            if (!m_IsTyping || m_IsPaused)
            {
                return;
            }
            m_Time += Time.deltaTime;
            while (m_Index < m_Text.Length && (m_Frequency <= 0f || m_Time * m_Frequency >= m_Index - TagLength()))
            {
                TypeNext();
            }
            m_TextMesh.text = m_Text.Substring(0, m_Index);
            if (m_Index >= m_Text.Length)
            {
                m_IsTyping = false;
                if (m_OnDone != null)
                {
                    m_OnDone();
                }
            }
        }

        #endregion

        #region Private methods

        private void TypeNext()
        {
            char c = m_Text[m_Index];
            int tagEnd = c == '<' ? m_Text.IndexOf('>', m_Index) : -1;
            m_Index = tagEnd >= 0 ? tagEnd + 1 : m_Index + 1;
            if (tagEnd < 0 && m_SpecialCharacters.Contains(c))
            {
                if (OnSpecialCharacterShown != null)
                {
                    OnSpecialCharacterShown(m_SpecialCount);
                }
                m_SpecialCount++;
            }
        }

        // The characters of the tags typed so far, which take no time.
        private int TagLength()
        {
            int length = 0;
            for (int start = m_Text.IndexOf('<'); start >= 0 && start < m_Index; start = m_Text.IndexOf('<', start + 1))
            {
                int end = m_Text.IndexOf('>', start);
                length += end >= 0 ? Mathf.Min(end + 1, m_Index) - start : 0;
            }
            return length;
        }

        #endregion
    }
}
