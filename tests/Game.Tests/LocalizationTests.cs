/*
 * Checks LocalizationManager's lookups and its language fallback. Both tests reset the engine and
 * call InitWithSavedLanguage. The second first saves a language with no string table and counts
 * LocaleChanged events.
 */
using Xunit;

namespace Game.Tests
{
    public class LocalizationTests
    {
        [Fact]
        public void LookupsReturnTheTextAndEmptyForAMissingKey()
        {
            Engine.Reset();
            LocalizationManager.Instance.InitWithSavedLanguage();

            Assert.Equal("EN", LocalizationManager.Instance.Language);
            Assert.Equal("Cancel", LocalizationManager.Instance.GetLocalizedString("CANCEL_BUTTON_MSG"));
            // A missing key gives an empty string, not the key and not null.
            Assert.Equal(string.Empty, LocalizationManager.Instance.GetLocalizedString("NO_SUCH_KEY"));
        }

        [Fact]
        public void SavedLanguageWithoutStringTableFallsBackToDefault()
        {
            Engine.Reset();
            SaveManager.Instance.Save("LocalizationManager.Language", "xx");
            LocalizationManager.Instance.UseCustomLocale = true;
            int changes = 0;
            LocalizationManager.Instance.LocaleChanged += () => changes++;

            LocalizationManager.Instance.InitWithSavedLanguage();

            Assert.Equal("EN", LocalizationManager.Instance.Language);
            // Falling back to EN still raises LocaleChanged exactly once.
            Assert.Equal(1, changes);
            // Puts the saved language back, so later tests start on it again.
            SaveManager.Instance.Save("LocalizationManager.Language", "en");
        }
    }
}
