/*
 * Starts localization from LocalizationSettings. It applies the custom-locale flag, loads the
 * saved language, then hands any per-locale font overrides to LocalizedFontController before
 * reporting success.
 */
using TelraTia.Initialization.Modules;
using TelraTia.Localization;
using System.Collections.Generic;

[UnityEngine.CreateAssetMenuAttribute (fileName = "LocalizationInitializer", menuName = "ScriptableObjects/Localization/Module Initializer")]
public class LocalizationInitializer : ModuleInitializer<LocalizationSettings>
{
    #region ModuleLoader overrides

    protected override void InitializeModule()
    {
        // Set first so the flag is already in place when the saved language is initialized.
        LocalizationManager.Instance.UseCustomLocale = m_Settings.IsCustomLocaleEnabled;
        LocalizationManager.Instance.InitWithSavedLanguage();

        InitializeLocalizedFontController(m_Settings.LocalizedFontData);
        
        OnSuccess();
    }

    protected override bool IsModuleInitialized()
    {
        return !LocalizationManager.IsInstanceNull;
    }
    
    #endregion

    #region Private methods

    private static void InitializeLocalizedFontController(List<LocalizedFontData> data)
    {
        // A null list leaves the controller's existing font data unchanged.
        if (data != null)
            SingletonComponent<LocalizedFontController>.Instance.FontData = data;
    }
    
    #endregion
}
