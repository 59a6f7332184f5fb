/*
 * Creates a LegalPopupConfiguration at startup, loads it and publishes it through the static
 * Configuration property, which LegalView and its dialog read. The property is null until
 * InitializeModule has run.
 */
using TelraTia.Initialization.Modules;
using Landano.LegalRequirements.Popup;

[UnityEngine.CreateAssetMenuAttribute (fileName = "LegalRequirementsInitializer", menuName = "ScriptableObjects/LegalRequirements/Module Initializer")]
public class LegalRequirementsInitializer : ModuleInitializer
{
    #region Public Properties

    public static LegalPopupConfiguration Configuration
    {
        get
        {
            return m_Configuration;
        }
    }

    #endregion

    #region Member Variables

    private static LegalPopupConfiguration m_Configuration;

    #endregion
        
    #region ModuleLoader overrides

    protected override void InitializeModule()
    {
        m_Configuration = UnityEngine.ScriptableObject.CreateInstance<LegalPopupConfiguration>();

        if (m_Configuration != null)
        {
            m_Configuration.Load();
        }            

        // Success is reported regardless of what Load read.
        OnSuccess();
    }

    protected override bool IsModuleInitialized()
    {
        return true;
    }
        
    #endregion
}
