/*
 * Finds hashtags in a TextMesh's text with a regex and keeps the ones TagManager accepts as
 * localized hashtags. For each one it measures a world position and width from font glyph
 * advances, then places and scales a HashtagIcon over it. It returns the text with every accepted
 * hashtag wrapped in white colour tags. Optional callbacks report each accepted hashtag, each
 * placed icon transform and the final count. Positions are also collected in a HashtagTextData
 * keyed by the English hashtag.
 */
using System;
using System.Collections.Generic;
using NorleRia.Dressup;
using NorleRia.Utilities;
using UnityEngine;

namespace NorleRia.Utilities
{
    /// <summary>
    /// Utility class that handles individual hashtag placements inside a given text
    /// </summary>
    public static class HashtagTextPositionUtilities
    {
        // CONSTANTS //////////////////////////////////////////////////////////

        /// <summary>
        /// character that proceeds a hashtag word.
        /// </summary>
        public const char HASHTAG_CHARACTER = '#';
        private const char NEW_LINE_CHAR = '\n';
        private const string COLOUR_WHITE_TEXT_FORMAT = "<color=white>{0}</color>";
        /// <summary>
        /// Moves the icon one world unit down from the line centre that BuildHashtagInfo computes.
        /// </summary>
        private const float HASHTAG_Y_OFFSET = -1f;

        /// <summary>
        /// Positions a hashtag after it's has found in the text.
        /// </summary>
        /// <param name="narrativeTextMesh">The component of the text, this shouldn't be the child text mesh(white text)</param>
        /// <param name="onSetHashtag">callback upon setting text. args: hashtag words</param>
        /// <param name="onSetTransform">Returns index, and hashtag transform</param>
        /// <param name="onSetHashtagDone">callback after all hashtags have been set. args: index,</param>
        /// <returns>the formatted text, with white text color</returns>
        public static string SetHashtagPositions(TextMesh narrativeTextMesh,
                                                 bool realignHashtag,
                                                 Dictionary<int, int> hashtagIndexes,
                                                 List<HashtagIcon> hashtagIcons,
                                                 Action<string> onSetHashtag = null,
                                                 Action<int, Transform> onSetTransform = null,
                                                 Action<int, bool> onSetHashtagDone = null,
                                                 float hashtagYScalePadding = 0f)
        {
            string text = narrativeTextMesh.text;

            HashtagTextData hashtagTextData = new HashtagTextData(text); // The final format of the text
            List<string> availableHashtags = new List<string>(); // Will contain all the valid hashtags
            int index = 0; // the hashtag index

            bool isFound = false;

            // Line height is the total bounds height divided by the line count: 3 lines in
            // 30-unit-high bounds give 10.
            string[] lines = narrativeTextMesh.text.Split(NEW_LINE_CHAR);
            float letterSizeYScale = narrativeTextMesh.gameObject.GetRendererBounds().size.y / lines.Length;

            if (hashtagIcons.Count > 0)
            {
                // The ratio of line height to icon height is applied to the first part's y scale,
                // which then becomes the target y scale for every part. For example, 10 / (4 + 6)
                // = 1, so a part scale of 0.5 stays 0.5.
                letterSizeYScale /= hashtagIcons[0].Size.y + hashtagYScalePadding;
                if (hashtagIcons[0].HashtagParts.Count > 0)
                {
                    MeshRenderer firstHashtagPart = hashtagIcons[0].HashtagParts[0];
                    Transform parent = firstHashtagPart.transform.parent;
                    // Unparenting makes localScale read as the part's world-relative scale; the
                    // original parent is restored right after.
                    firstHashtagPart.transform.parent = null;
                    Vector3 letterSize = firstHashtagPart.transform.localScale;
                    letterSize.y *= letterSizeYScale;
                    letterSizeYScale = letterSize.y; // new letterSizeYScale
                    firstHashtagPart.transform.parent = parent;
                }
            }

            var localizedHashtags = TagManager.REGEX_HASHTAG_SEARCH_SIMPLE.Matches(text);
            int localizedHashtagCount = 0;

            foreach (System.Text.RegularExpressions.Match match in localizedHashtags)
            {
                // Strips '#' and turns underscores into spaces. IsLocalizedHashtag may then
                // rewrite both ref strings, and it is also given the text after the '#'.
                string originalText = match.Value.Replace(HASHTAG_CHARACTER.ToString(), string.Empty);
                originalText = originalText.Replace('_', ' ');
                string originalEnglishText = originalText;
                if (TagManager.IsLocalizedHashtag(ref originalEnglishText, ref originalText, text.Substring(match.Index + 1)))
                {
                    isFound = true;
                    // Listed once: the colouring below wraps every occurrence of it.
                    if (!availableHashtags.Contains(match.Value))
                    {
                        availableHashtags.Add(match.Value);
                    }
                    // The width measured runs over originalText.Length + 2 characters, counted
                    // from the match's '#'.
                    sHashtagInfo info = BuildHashtagInfo(narrativeTextMesh, match.Index, (originalText.Length + 2));
                    hashtagTextData.AddHashtagPosition(originalEnglishText, info);

                    // Set hashtag icon
                    if (index < hashtagIcons.Count)
                    {
                        hashtagIcons[index].SetHashtag(originalEnglishText, originalText, realignHashtag); // Pass in the english hashtag
                        if (hashtagIndexes != null)
                        {
                            // The key counts every regex match, accepted or not, so keys can skip
                            // numbers. The caller maps typed '#' characters back to icon slots
                            // with it.
                            hashtagIndexes.Add(localizedHashtagCount, index);
                        }
                    }
                    else
                    {
                        // Surplus accepted hashtags get no icon, but index still advances, so
                        // onSetHashtagDone can receive a count larger than the icon list.
                        Debug.LogError("We have exceed the number of available hashtag icons.");
                    }

                    if (onSetHashtag != null)
                    {
                        onSetHashtag(originalEnglishText);
                    }

                    if (index < hashtagIcons.Count)
                    {
                        SetHashtagIconTransform(hashtagIcons[index], letterSizeYScale, info, index, onSetTransform);
                    }

                    index++;
                }

                localizedHashtagCount++;
            }

            for (int i = 0; i < availableHashtags.Count; i++)
            {
                // Replace wraps every occurrence: "#style" becomes "<color=white>#style</color>"
                // wherever it appears.
                text = text.Replace(availableHashtags[i], string.Format(COLOUR_WHITE_TEXT_FORMAT, availableHashtags[i]));
            }

            if (onSetHashtagDone != null)
            {
                onSetHashtagDone(index, isFound);
            }

            return text;
        }

        /// <summary>
        /// Builds hashtag text position based on the char start index and its length.
        /// </summary>
        private static sHashtagInfo BuildHashtagInfo(TextMesh textMesh, int startIndex, int wordLength)
        {
            // Finds the line holding startIndex by subtracting each earlier line's length plus one
            // for its '\n'. x starts at the bounds' left edge plus the glyph advances before the
            // word. y starts at the first line's centre and drops one line height per skipped
            // line. For example, startIndex 12 with a 10-character first line moves to index 1 of
            // line two.
            MeshRenderer meshRenderer = textMesh.GetComponent<MeshRenderer>();
            Bounds bounds = meshRenderer.bounds;
            float characterSize = textMesh.characterSize / 10; // divide to convert to local size
            string[] lines = textMesh.text.Split(NEW_LINE_CHAR);
            float letterSizeYScale = bounds.size.y / lines.Length;
            Vector3 position = bounds.min;
            position.y = bounds.max.y - letterSizeYScale * 0.5f;
            float textWidth = 0;

            for (int i = 0; i < lines.Length; i++)
            {
                // The + 1 lets an index on the newline position count as this line.
                if (startIndex < lines[i].Length + 1)
                {
                    int j = 0;

                    // We got the right line, proceed with finding the real word length by character size
                    for (; j < startIndex; j++)
                    {
                        CharacterInfo characterInfo;
                        textMesh.font.GetCharacterInfo(lines[i][j], out characterInfo, textMesh.fontSize, textMesh.fontStyle);
                        position.x += characterInfo.advance * characterSize;
                    }

                    for (; j < startIndex + wordLength; j++)
                    {
                        // Measuring stops at the end of the line, so a word that would wrap only
                        // gets its first line's width.
                        if (j >= lines[i].Length)
                        {
                            Debug.LogError("Exceeding line length!");
                            break;
                        }

                        CharacterInfo characterInfo;
                        textMesh.font.GetCharacterInfo(lines[i][j], out characterInfo, textMesh.fontSize, textMesh.fontStyle);
                        textWidth += characterInfo.advance * characterSize;
                    }

                    break;
                }
                else
                {
                    // Go to the next line
                    startIndex -= (lines[i].Length + 1);
                }

                position.y -= letterSizeYScale;
            }

            return new sHashtagInfo(position, textWidth);
        }

        /// <summary>
        /// Places the icon at the measured spot, one unit down and 0.1 toward negative z. It scales
        /// the icon uniformly so its width matches the text: a text width of 6 and an icon width of
        /// 3 double it. A width of zero leaves the scale as it is.
        /// </summary>
        private static void SetHashtagIconTransform(HashtagIcon hashtag, float hashtagHeight, sHashtagInfo info, int hashtagIndex, Action<int, Transform> onSetTransform)
        {
            Vector3 finalHashtagPosition = info.Position;
            finalHashtagPosition.y += HASHTAG_Y_OFFSET;
            finalHashtagPosition.z -= 0.1f;
            hashtag.transform.position = finalHashtagPosition;

            if (info.TextWidth > 0)
            {
                hashtag.transform.localScale *= info.TextWidth / hashtag.Size.x;
            }

            Vector3 scale = Vector3.one;
            Transform parent = null;

            // Each part's y scale is set while it is unparented, so hashtagHeight acts as a
            // world-relative value; the part is then reattached.
            foreach (MeshRenderer letter in hashtag.HashtagParts)
            {
                parent = letter.transform.parent;
                letter.transform.parent = null;
                scale = letter.transform.localScale;
                scale.y = hashtagHeight;
                letter.transform.localScale = scale;
                letter.transform.parent = parent;
            }

            if (onSetTransform != null)
            {
                onSetTransform(hashtagIndex, hashtag.transform);
            }
        }

        /// <summary>
        /// Left-edge position at the vertical centre of the hashtag's line, plus its measured
        /// width.
        /// </summary>
        public struct sHashtagInfo
        {
            private Vector3 m_Position;
            private float m_TextWidth;

            public sHashtagInfo(Vector3 position, float textWidth)
            {
                m_Position = position;
                m_TextWidth = textWidth;
            }

            public Vector3 Position
            {
                get { return m_Position; }
            }

            public float TextWidth
            {
                get { return m_TextWidth; }
            }
        }

        /// <summary>
        /// Holds only the first info given for each key; lookups for an unknown key return
        /// Vector3.zero or 0.
        /// </summary>
        public class HashtagTextData
        {
            private string m_FinalText;
            private Dictionary<string, sHashtagInfo> m_HashtagPositions = new Dictionary<string, sHashtagInfo>();

            public HashtagTextData(string finalText)
            {
                m_FinalText = finalText;
            }

            public string FinalText
            {
                get { return m_FinalText; }
            }

            public void AddHashtagPosition(string hashtagKey, sHashtagInfo info)
            {
                if (!m_HashtagPositions.ContainsKey(hashtagKey))
                {
                    m_HashtagPositions.Add(hashtagKey, info);
                }
            }

            public Vector3 GetHashtagPosition(string hashtagKey)
            {
                if (m_HashtagPositions.ContainsKey(hashtagKey))
                {
                    return m_HashtagPositions[hashtagKey].Position;
                }

                return Vector3.zero;
            }

            public float GetHashtagWidth(string hashtagKey)
            {
                if (m_HashtagPositions.ContainsKey(hashtagKey))
                {
                    return m_HashtagPositions[hashtagKey].TextWidth;
                }

                return 0;
            }
        }
    }
}
