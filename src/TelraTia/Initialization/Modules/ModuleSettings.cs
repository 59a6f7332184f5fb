using UnityEngine;

namespace TelraTia.Initialization.Modules
{
    /// <summary>
    /// Base of the settings assets that a module initializer reads.
    /// </summary>
    public class ModuleSettings : ScriptableObject
    {
    }
}
