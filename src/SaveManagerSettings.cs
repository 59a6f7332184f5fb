/*
 * Settings asset used as the initializer's type argument; it adds no fields to ModuleSettings.
 */
using TelraTia.Initialization;
using TelraTia.Initialization.Modules;
using UnityEngine;

[CreateAssetMenu(fileName = "SaveManagerSettings", menuName = "ScriptableObjects/SaveManager/Module Settings")]
public class SaveManagerSettings : ModuleSettings
{
}
