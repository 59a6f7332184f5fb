/*
 * Inspector-edited settings for LocalizationInitializer: whether a custom locale is used (on by
 * default) and the font overrides per locale.
 */
using System.Collections.Generic;
using TelraTia.Initialization.Modules;
using TelraTia.Localization;
using UnityEngine;

[CreateAssetMenu (fileName = "LocalizationSettings", menuName = "ScriptableObjects/Localization/Module Settings")]
public class LocalizationSettings : ModuleSettings
{
    public List<LocalizedFontData> LocalizedFontData
    {
        // Returns a new copy on each call, so callers cannot change the serialized list.
        get { return new List<LocalizedFontData>(m_LocalizedFontData); }
    }
    
    public bool IsCustomLocaleEnabled
    {
        get { return m_IsCustomLocaleEnabled; }
    }

    [Tooltip("Determines whether or not a custom locale should be used.")]
    [SerializeField] private bool m_IsCustomLocaleEnabled = true;
    
    [Tooltip("Font override details according to locale.")]
    [SerializeField] List<LocalizedFontData> m_LocalizedFontData = new List<LocalizedFontData>();
}
