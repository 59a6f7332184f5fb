using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using TelraTia.Configurations;
using TelraTia.JsonUtilities;
using TelraTia.Localization;
using UnityEngine;

/// <summary>
/// Looks up the game's text in the string table of the current language. Each language's table
/// is a JSON object of keys and texts at Resources/Localization/{language code}.
/// </summary>
public class LocalizationManager : Singleton<LocalizationManager>
{
    #region Constants

    public const string DEFAULT_LANGUAGE = "en";

    private const string STRING_TABLE_PATH = "Localization/";

    private const string LANGUAGE_SAVE_KEY = "LocalizationManager.Language";

    private static readonly Dictionary<SystemLanguage, string> LANGUAGE_CODES = new Dictionary<SystemLanguage, string>
    {
        { SystemLanguage.English, "en" },
        { SystemLanguage.French, "fr" },
        { SystemLanguage.German, "de" },
        { SystemLanguage.Spanish, "es" },
        { SystemLanguage.Italian, "it" },
        { SystemLanguage.Portuguese, "pt" },
        { SystemLanguage.Russian, "ru" },
        { SystemLanguage.Japanese, "ja" },
        { SystemLanguage.Korean, "ko" },
        { SystemLanguage.Chinese, "zh" },
        { SystemLanguage.ChineseSimplified, "zh" },
        { SystemLanguage.ChineseTraditional, "zh" },
        { SystemLanguage.Vietnamese, "vi" },
    };

    #endregion

    #region Events

    /// <summary>
    /// Raised when the language was set.
    /// </summary>
    public event Action LocaleChanged;

    #endregion

    #region Fields

    private string m_Language = DEFAULT_LANGUAGE;

    private Hashtable m_Strings = new Hashtable();

    private LocalizationManagerConfiguration m_Configuration;

    #endregion

    #region Properties

    /// <summary>
    /// Whether the texts of the device's region (CustomLocale) are used where the language has them.
    /// </summary>
    public bool UseCustomLocale { get; set; }

    /// <summary>
    /// The device's region code, such as "BR": a language's regional texts are found under
    /// "{language}_{region}".
    /// </summary>
    public string CustomLocale
    {
        get
        {
            try
            {
                return new RegionInfo(CultureInfo.InstalledUICulture.Name).TwoLetterISORegionName;
            }
            catch (ArgumentException)
            {
                return string.Empty;
            }
        }
    }

    /// <summary>
    /// The code of the current language, in capitals as the game keys its language data ("EN",
    /// "FR").
    /// </summary>
    public string Language
    {
        get { return m_Language; }
    }

    public SystemLanguage CurrentSystemLanguage
    {
        get { return Application.systemLanguage; }
    }

    #endregion

    #region Public methods

    /// <summary>
    /// Sets the language the player saved, else the device's, with the regional texts when custom
    /// locales are used and the region has them; a language without a string table falls back to
    /// the default one.
    /// </summary>
    public void InitWithSavedLanguage()
    {
        string language = SaveManager.Instance.Load(LANGUAGE_SAVE_KEY, GetLanguageCodeFromSystemLanguage(CurrentSystemLanguage, DEFAULT_LANGUAGE));

        string region = UseCustomLocale ? CustomLocale : string.Empty;
        Hashtable strings = !string.IsNullOrEmpty(region) ? LoadStrings(language + "_" + region) : null;
        if (strings == null)
        {
            strings = LoadStrings(language);
        }
        if (strings == null)
        {
            language = DEFAULT_LANGUAGE;
            strings = LoadStrings(language) ?? new Hashtable();
        }

        m_Language = language.ToUpperInvariant();
        m_Strings = strings;
        if (m_Configuration == null)
        {
            m_Configuration = DynamicConfiguration.Create<LocalizationManagerConfiguration>();
        }
        Debug.Log("Language set to " + m_Language + " (" + m_Strings.Count + " strings)");

        if (LocaleChanged != null)
        {
            LocaleChanged();
        }
    }

    /// <summary>
    /// Returns the text of a key, as the remote configuration overrides it, or an empty string
    /// when the key is missing.
    /// </summary>
    public string GetLocalizedString(string key)
    {
        string text;
        if (key == null || m_Configuration == null || !m_Configuration.Overrides.TryGetValue(key, out text))
        {
            text = key != null ? m_Strings[key] as string : null;
        }
        if (text == null)
        {
            Debug.LogWarning("Missing localized string for " + key + " in " + m_Language);
            return string.Empty;
        }
        return text;
    }

    public string GetLanguageCodeFromSystemLanguage(SystemLanguage systemLanguage, string defaultCode)
    {
        string code;
        return LANGUAGE_CODES.TryGetValue(systemLanguage, out code) ? code : defaultCode;
    }

    #endregion

    #region Private methods

    private static Hashtable LoadStrings(string language)
    {
        TextAsset table = Resources.Load<TextAsset>(STRING_TABLE_PATH + language);
        return table != null ? LandanoJson.jsonDecode(table.text) as Hashtable : null;
    }

    #endregion
}
