using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using TelraTia.JsonUtilities;
using NorleRia.Dressup.Tags;

namespace NorleRia.Dressup
{
    /// <summary>
    /// Loads tag data lazily and builds, for the active language, a map from localized hashtag text
    /// to invariant identifiers plus a table of variant spellings. All state is static and shared
    /// by every caller.
    /// </summary>
    public static class TagManager
    {
        #region Constants
        public const string JEWELRY_SUBCAT_BRACELET = "BRACELET";
        public const string JEWELRY_SUBCAT_NECKLACE = "NECKLACE";
        #endregion

        #region Static Members
        private const string JSON_FILE_NAME = "Tags";
        private const string JSON_FULL_PATH = "Assets/Resources/Configs/Tags.json";

        /// <summary>
        /// The regex hash tag search simple.
        /// This version is a bit less CPU intensive potentially,
        /// but has undesired side effects of chewing up
        /// hashtags that are not directly adjacent like:
        /// Some #Great# hashtags would result in:
        /// Some #Great hashtags#
        /// 
        /// Use at your own risk
        /// </summary>
        public static readonly Regex REGEX_HASHTAG_SEARCH_SIMPLE = new Regex(@"#[^#]+#");

        /// <summary>
        /// The regex hash tag search, initial default
        /// This is the basic regular expression that matches any hashtag
        /// consisting of alpha-numeric characters and an underscore
        /// </summary>
        private static readonly Regex REGEX_HASHTAG_SEARCH_DEFAULT = new Regex(@"#\w+\b");

        /// <summary>
        /// The regex hash tag search.
        /// General purpose hashtag search pattern. This is the
        /// definitive search pattern to use for parsing hashtags.
        /// 
        /// Any custom hashtag parsing/detection code needs to reuse this pattern
        /// </summary>
        public static Regex REGEX_HASHTAG_SEARCH = REGEX_HASHTAG_SEARCH_DEFAULT;

        /// <summary>
        /// The regex hash tag search, localization specific.
        /// Specific language regular expressions for matching
        /// raw hashtags.
        /// 
        /// Key: Language Code
        /// Value: Regular Expression to match that language in RichText
        /// </summary>
        private static readonly Dictionary<string, Regex> REGEX_HASHTAG_SEARCH_LOCALSPECIFIC = new Dictionary<string, Regex>();

        /// <summary>
        /// The hashtag format string, into which we simply drop
        /// the returned localized hashtag value
        /// </summary>
        private const string HASHTAG_FORMAT = "#{0}";

        /// <summary>
        /// The hashtag localization string key format
        /// </summary>
        private const string HASHTAG_LOC_KEY = "HTAG_{0}";

        /// <summary>
        /// Configurable key under which hashtag variation data is stored
        /// </summary>
        private const string CONFIG_KEY_HASHTAG_VARIATIONS = "AdditionalHashtagVariations";

        /// <summary>
        /// Built in hashtag variations to account for non-English language morphologies
        /// </summary>
        /// <remarks>
        /// Key: Language Code (i.e. "ES")
        /// Value: Hashtable associating variations with their invariant equivalent
        ///      Key: variant spelling
        ///      Value: invariant spelling
        /// </remarks>
        private static readonly Hashtable BUILT_IN_HASHTAG_VARIATIONS = new Hashtable
        {
            { "ES", new Hashtable
                {
                   { "BONITA",     "BONITO" },
                   { "BONITAS",    "BONITO" },
                   { "BONITOS",    "BONITO" },
                   { "ALAMODA",    "A LA MODA" },
                   { "NOVEDOSA",    "NOVEDOSO" },
                   { "NOVEDOSOS",    "NOVEDOSO" },
                   { "MODERNOS",    "MODERNO" },
                   { "CÓMODOS",    "CÓMODO" },
                   { "CÓMODA",    "CÓMODO" },
                   { "ALEGRES",    "ALEGRE" },
                   { "ROMÁNTICA",    "ROMÁNTICO" },
                   { "ACTIVA",    "ACTIVO" },
                   { "ELEGANTES",    "ELEGANTE" },
                   { "NOSTÁLGICA",    "NOSTÁLGICO" },
                }
            },
            { "FR", new Hashtable 
                {
                    {"BRANCHÉ",    "BRANCHÉE"},
                    {"JOLI",       "JOLIE"},
                    {"CONFORTABLES", "CONFORTABLE"},
                    {"PÉTILLANTS",   "PÉTILLANTE"},
                    {"DÉCONTRACTÉS", "DÉCONTRACTÉE"},
                    {"EXCENTRIQUES", "EXCENTRIQUE"},
                    {"SPORTIFS", "SPORTIVE"},
                    {"SPORTIF", "SPORTIVE"}
                }
            },
            { "VI", new Hashtable
                {
                    { "TUYỆT VỜI", "MÁT MẺ" },
                    {"MỚI MẺ", "MÁT MẺ" },
                    {"TÂN THỜ", "TÂN THỜI" },
                    {"THOẢI MÃI DỄ CHỊU", "THOẢI MÁI DỄ CHỊU" }
                }
            },

        };

        /// <summary>
        /// The current tag data
        /// </summary>
        private static TagInfoData m_Data = null;

        /// <summary>
        /// Localized hashtag identifiers. Key is local hashtag without the #, value
        /// is the invariant identifier we use for content lookups
        /// </summary>
        private static Dictionary<string, string> m_LocalizedHashtags = null;

        /// <summary>
        /// Convenience list of hashtag keys, used for raw
        /// localized hashtag detection
        /// </summary>
        private static List<string> m_LocalizedHashtagKeys = null;

        /// <summary>
        /// Language variant hashtags. Key is variant spelling, value is
        /// invariant spelling
        /// </summary>
        private static Hashtable m_LanguageVariants = new Hashtable();

        #endregion

        #region Static Properties

        /// <summary>
        /// Returns the master tag enabled/disabled list
        /// </summary>
        public static Dictionary<eTagCategory, List<string>> Tags
        {
            get
            {
                // Loads on first access, the same way InitializeData does.
                if (m_Data == null)
                {
                    m_Data = new TagInfoData();
                    m_Data.Deserialize(LoadImmediate());
                }

                return m_Data.CurrentTags;
            }
        }
        #endregion

        #region Static Methods

        /// <summary>
        /// Static constructor, intializes the tag data and localized hashtags
        /// </summary>
        static TagManager()
        {
            // Data must load before localized hashtags are built, because
            // InitializeLocalizedHashtags reads m_Data.AllHashtags without a null check. The
            // handler keeps the localized map and the variant table in step with the active
            // language.
            InitializeData();
            InitializeLocalizedHashtags();
            LocalizationManager.Instance.LocaleChanged += OnLocaleChanged;
        }

        /// <summary>
        /// Primarily used in the editor. Will return a list of all subtypes for all given categories
        /// </summary>
        /// <param name="categories">Categories.</param>
        public static List<string> GetSubtypes(List<eClothingCategory> categories)
        {
            // Subtypes are appended in category order, and duplicates across categories are kept.
            // An empty list gives an empty result.
            List<string> subtypes = new List<string>();
            for (int i = 0; i < categories.Count; i++)
            {
                subtypes.AddRange(GetSubtypes(categories[i]));
            }

            return subtypes;
        }

        /// <summary>
        /// Gets the subtype list
        /// </summary>
        public static List<string> GetSubtypes(eClothingCategory category)
        {
            InitializeData();

            if (m_Data != null && m_Data.ClothingSubTypes.ContainsKey(category))
                return m_Data.ClothingSubTypes[category];

            // Unknown categories give a fresh empty list rather than null.
            return new List<string>();
        }

        /// <summary>
        /// Will resolve the clothing category enum given a clothing subtype
        /// </summary>
        /// <returns>The clothing category.</returns>
        /// <param name="subType">Sub type.</param>
        public static eClothingCategory GetClothingCategory(string subType)
        {
            InitializeData();

            foreach (KeyValuePair<eClothingCategory, List<string>> categoryPair in m_Data.ClothingSubTypes)
            {
                // Stored subtypes must be upper case to match, and ToUpper uses the current
                // culture. A null subType throws. The first category in dictionary order that
                // holds the subtype wins; no match gives NONE.
                if (categoryPair.Value.Exists((x) => { return x.CompareTo(subType.ToUpper()) == 0; }))
                    return categoryPair.Key;
            }

            return eClothingCategory.NONE;
        }

        /// <summary>
        /// Returns true if hashtag refers to a localized hashtag, could be naive (like "BONITA" in Castilian Spanish)
        /// or fully localized (like "職人中心")
        /// </summary>
        /// <returns><c>true</c>, if localized hashtag was ised, <c>false</c> otherwise.</returns>
        /// <param name="invariant">Invariant version</param>
        /// <param name="hashtag">Full hashtag in rich text flavor</param>
        /// <param name="originalSearchString">Optional, original raw string</param>
        public static bool IsLocalizedHashtag(ref string invariant, ref string hashtag, string originalSearchString)
        {
            // VerifyHashtag may rewrite invariant first, so a variant such as "BONITA" under "ES"
            // becomes "BONITO" and is then tested as localized text, not as an internal
            // identifier.
            VerifyHashtag(ref invariant, ref hashtag, originalSearchString);
            return m_LocalizedHashtags.ContainsKey(invariant);
        }

        /// <summary>
        /// Returns raw localized hashtag text format
        /// </summary>

        public static string GetHashtagText(string hashtag)
        {
            // This check suppose to differentiate between special hashtags and normal
            // hashtags. Special hashtags are the colorful ones that do not contain token.
            // aka, #BONITO# is a special hashtag, while #ART_NOUVEAU# is a normal hashtag.

            InitializeData();
            InitializeLocalizedHashtags();

            string localisationString = hashtag;
            // Variant spellings and localized text are already display text and are shown as
            // given. Anything else is treated as an invariant and looked up, e.g. "ART_NOUVEAU"
            // reads key "HTAG_ART_NOUVEAU" and shows "#" plus its translation.
            if (!m_LanguageVariants.ContainsKey(hashtag) && !m_LocalizedHashtags.ContainsKey(hashtag))
            {
                localisationString = LocalizationManager.Instance.GetLocalizedString(string.Format(HASHTAG_LOC_KEY, hashtag));
            }
            // Only a leading '#' is added, e.g. "BONITO" becomes "#BONITO".
            return string.Format(HASHTAG_FORMAT, localisationString);
        }

        /// <summary>
        /// Given a localized hashtag, or hashtag variant, returns the internal
        /// invariant value that we use for lookup operations
        /// </summary>
        /// <returns><c>true</c>, if to original hashtag was set, <c>false</c> otherwise.</returns>
        /// <param name="invariant">Invariant.</param>
        public static bool SetToOriginalHashtag(ref string invariant, string originalSearchString = "")
        {
            // VerifyHashtag can overwrite its hashtag argument; this copy absorbs that and is
            // discarded.
            string dummy = invariant;
            VerifyHashtag(ref invariant, ref dummy, originalSearchString);

            // When this returns false, invariant may still have been rewritten by VerifyHashtag,
            // for example to a variant's canonical spelling.
            if (m_LocalizedHashtags.ContainsKey(invariant))
            {
                invariant = m_LocalizedHashtags[invariant];
                return true;
            }
            else
            {
                return false;
            }

        }

        /// <summary>
        /// Returns hashtag color for text
        /// </summary>
        /// <returns>The hashtag color.</returns>
        /// <param name="hashtag">Hashtag.</param>
        public static Color GetHashtagColor(string hashtag)
        {
            InitializeData();
            InitializeLocalizedHashtags();
            // Accepts localized text or an invariant; localized text is mapped to its invariant.
            // Variant spellings are not resolved here.
            if (m_LocalizedHashtags.ContainsKey(hashtag))
                hashtag = m_LocalizedHashtags[hashtag];

            return m_Data.GetHashtagColor(hashtag);
        }

        /// <summary>
        /// Returns the highlight color (background color) for hashtag text
        /// </summary>
        /// <returns>The hashtag highlight color.</returns>
        /// <param name="hashtag">Hashtag.</param>
        public static Color GetHashtagHighlightColor(string hashtag)
        {
            InitializeData();
            InitializeLocalizedHashtags();
            if (m_LocalizedHashtags.ContainsKey(hashtag))
                hashtag = m_LocalizedHashtags[hashtag];

            return m_Data.GetHashtagHighlightColor(hashtag);
        }

        /// <summary>
        /// Loads the tag files immediately.
        /// </summary>
        /// <returns>The immediate tag data.</returns>
        public static Hashtable LoadImmediate()
        {
            Hashtable json = new Hashtable();
            JSONFile file = null;

            string path = JSONFile.DefaultPathWithKey(JSON_FILE_NAME, true);
            file = ScriptableObject.CreateInstance<JSONFile>();
            file.Initialize(path);

            foreach (DictionaryEntry kv in file.Values)
            {
                json.Add(kv.Key, kv.Value);
            }
			// Values are copied out before the instance is destroyed so the returned table
			// outlives it. DestroyImmediate also works outside play mode, where Object.Destroy is
			// not allowed in the editor.
			UnityEngine.Object.DestroyImmediate(file);

            return json;
        }

        /// <summary>
        /// Initializes the tag data if it has not been loaded yet
        /// </summary>
        private static void InitializeData()
        {
            // Loaded once; later calls reuse the same data.
            if (m_Data == null)
            {
                m_Data = new TagInfoData();
                m_Data.Deserialize(LoadImmediate());
            }
        }

        /// <summary>
        /// Called when the locale changes, update localized hashtags
        /// </summary>
        private static void OnLocaleChanged()
        {
            // InitializeLocalizedHashtags only rebuilds when the map is null, so it has to be
            // cleared first. Tag data itself is kept.
            m_LocalizedHashtags = null;
            InitializeLocalizedHashtags();
        }

        /// <summary>
        /// Initializes localized hashtag data
        /// </summary>
        private static void InitializeLocalizedHashtags()
        {
            if (m_LocalizedHashtags == null)
            {
                m_LocalizedHashtags = new Dictionary<string, string>();
                string loc = null;
                for (int i = 0; i < m_Data.AllHashtags.Count; i++)
                {
                    loc = LocalizationManager.Instance.GetLocalizedString(string.Format(HASHTAG_LOC_KEY, m_Data.AllHashtags[i]));
                    // Hashtags with no translation are skipped. If two invariants translate to the
                    // same text, the first in AllHashtags keeps it.
                    if (!string.IsNullOrEmpty(loc) && !m_LocalizedHashtags.ContainsKey(loc))
                    {
                        m_LocalizedHashtags.Add(loc, m_Data.AllHashtags[i]);
                    }
                }

                // Snapshot of the localized texts for prefix matching in VerifyHashtag; it is
                // rebuilt together with the map on each locale change.
                m_LocalizedHashtagKeys = new List<string>(m_LocalizedHashtags.Keys);

                ParseHashtagVariations();
            }
        }

        /// <summary>
        /// Given a single hashtag, verifies that it's an invariant hashtag, and returns the matching
        /// localized hashtag. In the event that there's no match, the invariant will be renamed to the
        /// closest matching invariant
        /// </summary>
        /// <param name="invariant">Invariant hashtag text.</param>
        /// <param name="hashtag">Localized hashtag.</param>
        /// <param name="originalSearchString">raw phrase.</param>
        private static void VerifyHashtag(ref string invariant, ref string hashtag, string originalSearchString)
        {
            InitializeLocalizedHashtags();

            // First we check if the invariant hashtag is indeed a valid invariant hashtag. Are we localized
            // or are we dealing with a variation?
            //
            // And if it's neither, it might just be a badly localized version, where the hashtag variation
            // makes it impossible to deduce the right local hashtag.
            if (m_LocalizedHashtags.ContainsKey(invariant))
            {
                return;
            }
            else if (m_LanguageVariants.ContainsKey(invariant))
            {
                // Only invariant changes; hashtag keeps the variant spelling.
                invariant = (string)m_LanguageVariants[invariant];
                return;
            }
            else if (!string.IsNullOrEmpty(originalSearchString))
            {
                // We need to double-check the source phrase that this replacement came from to build the appropriate keys
                for (int i = 0; i < m_LocalizedHashtagKeys.Count; i++)
                {
                    // StartsWith with a single string argument compares using the current culture.
                    if (originalSearchString.StartsWith(m_LocalizedHashtagKeys[i]))
                    {
                        // Both refs get the localized key itself, not the internal identifier;
                        // SetToOriginalHashtag does that last mapping. The first key in list order
                        // that prefixes the phrase is taken.
                        invariant = hashtag = m_LocalizedHashtagKeys[i];
                        return;
                    }
                }

                // Hashtable enumeration order is unspecified, so when several variants prefix the
                // phrase, which one wins is not fixed.
                foreach (DictionaryEntry kvp in m_LanguageVariants)
                {
                    if (originalSearchString.StartsWith((string)kvp.Key))
                    {
                        invariant = (string)kvp.Value;
                        hashtag = (string)kvp.Key;
                        return;
                    }
                }
            }

            // Only logs; invariant and hashtag keep their incoming values.
            Debug.LogError("Cannot determine hashtag #" + invariant + "# in " + LocalizationManager.Instance.Language);
        }

        /// <summary>
        /// Parses the hashtag variations, taking into account any additional configured variations, and
        /// any customizations required by the current localization
        /// </summary>
        private static void ParseHashtagVariations()
        {
            string currentLocale = LocalizationManager.Instance.Language;
            if (REGEX_HASHTAG_SEARCH_LOCALSPECIFIC.ContainsKey(currentLocale))
            {
                // Locales without their own pattern use the default one.
                REGEX_HASHTAG_SEARCH = REGEX_HASHTAG_SEARCH_LOCALSPECIFIC[currentLocale];
            }
            else
            {
                REGEX_HASHTAG_SEARCH = REGEX_HASHTAG_SEARCH_DEFAULT;
            }

            // Make a list of replacement words that has to be applied
            // before a phrase can be extracted.
            m_LanguageVariants.Clear();
            // Built-in variants go in first so that configured ones with the same spelling replace
            // them.
            AppendToVariationDictionary(currentLocale, BUILT_IN_HASHTAG_VARIATIONS);

            // The configured value must be a Hashtable keyed by language code, each entry holding
            // a variant-to-canonical Hashtable; any other type makes this cast throw. A missing
            // key yields null, which AppendToVariationDictionary ignores.
            Hashtable additionalVariations = (Hashtable)ConfigurationManager.Instance.GetObjectValue(CONFIG_KEY_HASHTAG_VARIATIONS, null);
            AppendToVariationDictionary(currentLocale, additionalVariations);
        }

        private static void AppendToVariationDictionary(string languageCode, Hashtable allVariations)
        {
            if (allVariations == null)
                return;

            if (allVariations.ContainsKey(languageCode))
            {
                string key;
                Hashtable variation = (Hashtable)allVariations[languageCode];

                // A null language entry is skipped; a value that is not a Hashtable makes the cast
                // above throw.
                if (variation != null)
                {
                    foreach (DictionaryEntry element in variation)
                    {
                        key = (string)element.Key;

                        // A later table overrides an earlier one for the same spelling.
                        if (m_LanguageVariants.ContainsKey(key))
                        {
                            m_LanguageVariants[key] = (string)element.Value;
                        }
                        else
                        {
                            m_LanguageVariants.Add(key, (string)element.Value);
                        }
                    }
                }
            }
        }
        #endregion
    }
}
