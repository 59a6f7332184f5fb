/*
 * Fixes number, date and text formatting on the calling thread to US English, then reports
 * success. For example, 1234.5 formats as "1,234.5" whatever the device locale.
 */
using System.Threading;
using System.Globalization;
using TelraTia.Initialization.Modules;

[UnityEngine.CreateAssetMenuAttribute (fileName = "CultureInitializer", menuName = "ScriptableObjects/Localization/Culture Initializer")]
public class CultureInitializer : ModuleInitializer<TelraTia.Initialization.Modules.ModuleSettings>
{
    #region ModuleLoader overrides

    protected override void InitializeModule()
    {
        var cultureInfo = CultureInfo.GetCultureInfo(EN_CULTURE_CODE);

        // Only the thread running InitializeModule changes; other threads keep their own cultures.
        Thread.CurrentThread.CurrentCulture = cultureInfo;
        Thread.CurrentThread.CurrentUICulture = cultureInfo;

        OnSuccess();
    }

    protected override bool IsModuleInitialized()
    {
        return IsInitialized;
    }
    
    #endregion

    #region Constants

    private const string EN_CULTURE_CODE = "en-US";

    #endregion
}
