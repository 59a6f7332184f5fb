/*
 * Word-wraps text to a width measured by a function the caller supplies. FormatMultiline keeps the
 * text's own line feeds as hard breaks and wraps each piece with SplitLines. JoinLines then puts
 * one line feed between the resulting lines and trims the result. Words are split at zero-width
 * spaces when a piece contains one, and at ordinary spaces otherwise.
 */
using System;
using System.Collections.Generic;
using System.Text;
using TelraTia.Localization.Constants;

namespace TelraTia.Localization
{
    public static class LocalizedTextUtility
    {
        /// <summary>
        /// Formats the specified text, wrapping words as required to perform line wrapping
        /// within the specified width.
        /// </summary>
        /// <param name="text">The text to format.</param>
        /// <param name="lineWidth">The width of the line within which wrapping is performed.</param>
        /// <param name="widthCalculator">
        /// A Func{string, float} delegate used to calculate the width of the specified text.
        /// </param>
        /// <returns>The formatted text.</returns>
        public static string FormatMultiline(string text, float lineWidth, Func<string, float> widthCalculator)
        {
            string formattedText = null;
            if ((text == null) || (widthCalculator == null))
            {
                throw new ArgumentNullException();
            }
            // A width of zero is allowed; every comparison then overflows, so each word ends up on
            // its own line.
            if (lineWidth < 0)
            {
                throw new ArgumentOutOfRangeException();
            }

            // Each piece is wrapped separately, so an empty piece still yields an empty line and
            // blank lines survive.
            string[] lines = text.Split('\n');
            formattedText = string.Empty;
            for (int i = 0; i < lines.Length; ++i)
            {
                IList<string> lineList = SplitLines(lines[i], lineWidth, widthCalculator);
                formattedText += (i > 0 ? "\n" : string.Empty) + JoinLines(lineList);
            }
            return formattedText;
        }

        /// <summary>
        /// Joins the lineList elements such that there is a one and only one line feed between them.
        /// </summary>
        /// <param name="value">List of lines of text.</param>
        /// <returns>Text lines ready for output.</returns>
        static string JoinLines(IList<string> value)
        {
            string lines = null;
            if (value == null)
            {
                throw new ArgumentNullException();
            }
            StringBuilder b = new StringBuilder();
            for (int i = 0; i < value.Count; ++i)
            {
                // An empty list leaves the builder empty, so the result is an empty string.
                b.AppendFormat("{0}\n", value[i]);
            }
            // This drops the trailing line feed; a lone line feed is left here but removed by the
            // Trim below.
            if (b.Length > 1)
            {
                --b.Length;
            }
            lines = b.ToString();
            lines = lines.Trim();
            return lines;
        }

        static IList<string> SplitLines(string text, float lineWidth, Func<string, float> widthCalculator)
        {
            List<string> lines = null;
            if ((text == null) || (widthCalculator == null))
            {
                throw new ArgumentNullException();
            }
            if (lineWidth < 0)
            {
                throw new ArgumentOutOfRangeException();
            }

            lines = new List<string>();
            StringBuilder b = new StringBuilder();
            float lineSegmentWidth = 0.0f;
            string spaceFormat = "{0} ";
            string[] words = null;
            // With a zero-width space present, words are split only at that character and put back
            // together with nothing between them. Ordinary spaces then stay inside the words.
            if (text.Contains(LocalizationCharacters.ZERO_WIDTH_SPACE))
            {
                words = text.Split(LocalizationCharacters.ZERO_WIDTH_SPACE[0]);
                spaceFormat = spaceFormat.Trim();
            }
            else
            {
                words = text.Split(LocalizationCharacters.SPACE[0]);
            }
            if (words != null)
            {
                for (int i = 0; i < words.Length; ++i)
                {
                    string word = words[i];
                    // Consecutive separators give empty words, which are still measured and
                    // appended as a single space, so repeated spaces are kept.
                    word = word.Trim();
                    string spaceFormattedWord = string.Format(spaceFormat, word);
                    float spaceFormattedWordWidth = widthCalculator.Invoke(spaceFormattedWord);
                    // The measured width includes the trailing space. For example, with lineWidth
                    // 100 and words measuring 40, 40 and 30, the totals are 40, 80 and then 110;
                    // because 110 >= 100, the first two words become a line and the count restarts
                    // at 30.
                    lineSegmentWidth += spaceFormattedWordWidth;
                    if (lineSegmentWidth >= lineWidth)
                    {
                        string lineSegment = b.ToString();
                        // A first word wider than the line meets an empty buffer, so no empty line
                        // is added and the word stands alone on its line without being broken.
                        if (!string.IsNullOrEmpty(lineSegment))
                        {
                            lines.Add(lineSegment);
                        }
                        b.Length = 0;
                        // The count restarts with the overflowing word's width, because that word
                        // opens the next line.
                        lineSegmentWidth = spaceFormattedWordWidth;
                    }

                    b.Append(spaceFormattedWord);
                }
                if (b.Length > 0)
                {
                    string lineSegment = b.ToString();
                    if (!string.IsNullOrEmpty(lineSegment))
                    {
                        lines.Add(lineSegment);
                    }
                }

                // Removes the trailing space that each line carries from the space format.
                for (int i = 0; i < lines.Count; ++i)
                {
                    lines[i] = lines[i].Trim();
                }
            }
            return lines;
        }
    }
}
