using TelraTia.Initialization.Modules;
using UnityEngine;

namespace Landano.Utilities
{
    /// <summary>
    /// Holds no fields; it only supplies the advertisement helper initializer's settings type
    /// argument.
    /// </summary>
    [CreateAssetMenu(fileName = "AdvertisementHelperSettings", menuName = "ScriptableObjects/AdvertisementHelper/Module Settings")]
    public class AdvertisementHelperSettings : ModuleSettings
    {
    }
}
