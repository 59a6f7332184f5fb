/*
 * Asset-menu initializer that loads saved data through the SaveManager singleton, then reports
 * success to its base class.
 */
using TelraTia.Initialization.Modules;
using UnityEngine;

[CreateAssetMenu(fileName = "SaveManagerInitializer", menuName = "ScriptableObjects/SaveManager/Module Initializer")]
public class SaveManagerInitializer : ModuleInitializer<SaveManagerSettings>
{
    protected override void InitializeModule()
    {
        SaveManager.Instance.Load();
        // Success is reported only after Load returns, so an exception in Load skips it.
        OnSuccess();
    }

    protected override bool IsModuleInitialized() => !SaveManager.IsInstanceNull;
}
