namespace TelraTia.Localization.Constants
{
    /// <summary>
    /// Characters that localized text is split and wrapped on.
    /// </summary>
    public static class LocalizationCharacters
    {
        public const string SPACE = " ";

        /// <summary>
        /// Marks where text without spaces (such as Japanese) may wrap.
        /// </summary>
        public const string ZERO_WIDTH_SPACE = "\u200B";
    }
}
