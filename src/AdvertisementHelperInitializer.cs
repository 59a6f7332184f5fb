/*
 * Creatable from the asset menu, this module initializer starts the advertisement helper and
 * reports success right away. Its initialized check reads the helper's own Initialized flag.
 */
using Landano.Utilities;
using UnityEngine;
using TelraTia.Initialization.Modules;

[CreateAssetMenu(fileName = "AdvertisementHelperInitializer", menuName = "ScriptableObjects/AdvertisementHelper/Module Initializer")]
public class AdvertisementHelperInitializer : ModuleInitializer<AdvertisementHelperSettings>
{
    protected override void InitializeModule()
    {
        Landano.Advertisements.AdvertisementHelper.Initialize();

        OnSuccess();
    }

    protected override bool IsModuleInitialized()
    {
        return Landano.Advertisements.AdvertisementHelper.Initialized;
    }
}
