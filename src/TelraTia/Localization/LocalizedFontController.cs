/*
 * Describes per-language font overrides and looks them up. Each LocalizedFontData pairs a default
 * font and a language code with a replacement font, a scale and an offset, all set in the
 * Inspector. The singleton controller keeps a list of these entries. GetLocalizedFontData reads
 * the current language from LocalizationManager and returns the entry that matches both the given
 * font and that language.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace TelraTia.Localization
{
    [Serializable]
    public class LocalizedFontData
    {
        [SerializeField]
        [Tooltip("The Font to which override data applies.")]
        Font m_DefaultFont;
        /// <summary>
        /// FormerlySerializedAs lets Unity load values saved under the older field name into this
        /// field.
        /// </summary>
        [SerializeField]
        [Tooltip("The locale code to which override data applies.")]
        [UnityEngine.Serialization.FormerlySerializedAs("m_LocalizedFontKey")]
        string m_Language = string.Empty;
        [SerializeField]
        [Tooltip("The Font used to override the default Font.")]
        Font m_LocalizedFont;
        [SerializeField]
        [Tooltip("The factor by which the override Font should be scaled.")]
        float m_LocalizedFontScale = 1.0f;
        [SerializeField]
        [Tooltip("The amount by which the override Font should be offset.")]
        [UnityEngine.Serialization.FormerlySerializedAs("m_LocalizedOffset")]
        Vector3 m_LocalizedFontOffset = Vector3.zero;

        public Font DefaultFont { get { return m_DefaultFont; } }
        public string Language { get { return m_Language; } }
        public Font LocalizedFont { get { return m_LocalizedFont; } }
        public float LocalizedFontScale { get { return m_LocalizedFontScale; } }
        public Vector3 LocalizedFontOffset { get { return m_LocalizedFontOffset; } }
    }

    public class LocalizedFontController : SingletonComponent<LocalizedFontController>
    {
        [SerializeField]
        [Tooltip("Font override details according to locale.")]
        List<LocalizedFontData> m_LocalizedFontDataList = new List<LocalizedFontData>();

        public List<LocalizedFontData> FontData 
        { 
            get => m_LocalizedFontDataList; 
            // The setter replaces the list reference; assigning null makes Clear and every lookup
            // throw.
            set => m_LocalizedFontDataList = value; 
        }

        /// <summary>
        /// Empties the same list object returned by FontData, so a caller holding that list sees it
        /// emptied too.
        /// </summary>
        public override void Clear()
        {
            m_LocalizedFontDataList.Clear();
        }

        public LocalizedFontData GetLocalizedFontData(Font font)
        {
            string language = GetLanguage();
            return GetLocalizedFontDataForLanguage(font, language);
        }

        public LocalizedFontData GetLocalizedFontDataForLanguage(Font font, string language)
        {
            // Fallback returned when nothing matches: no fonts, empty language, scale 1 and zero
            // offset, so callers never receive null.
            LocalizedFontData data = new LocalizedFontData();
            for (int i = 0; i < m_LocalizedFontDataList.Count; ++i)
            {
                LocalizedFontData fontData = m_LocalizedFontDataList[i];
                // A null or empty language matches nothing, not even an entry whose Language is
                // empty; null list slots are skipped, and when duplicates exist the first one in
                // list order wins.
                if ((fontData != null) && !string.IsNullOrEmpty(language) && (fontData.Language == language) && (fontData.DefaultFont == font))
                {
                    data = fontData;
                    break;
                }
            }
            return data;
        }

        string GetLanguage()
        {
            // Stays null when no LocalizationManager instance exists, which makes the lookup
            // return the fallback.
            string language = null;
            if (!LocalizationManager.IsInstanceNull)
            {
                language = LocalizationManager.Instance.Language;
            }
            return language;
        }
    }
}
