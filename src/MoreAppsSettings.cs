/*
 * Holds the MoreApps module's designer-editable settings as a ScriptableObject asset, exposing
 * read-only properties for the button and overlay prefab paths and the delta-time mode.
 */
using TelraTia.Initialization.Modules;
using UnityEngine;

[CreateAssetMenu(fileName = "MoreAppsSettings", menuName = "ScriptableObjects/MoreApps/Module Settings")]
public class MoreAppsSettings : ModuleSettings
{
    [SerializeField, Tooltip(
       "Enable/disable using unscaled delta time for MoreApps TappedTimeoutTimer")]
    private bool m_UseUnscaledTime;

    [SerializeField, Tooltip(
        "The path to the MoreApps button prefab (relative to Resources/).")]
    private string m_ButtonPrefabPath = "Prefabs/MoreApps/MoreAppsButton";

    [SerializeField, Tooltip(
        "The path to a custom overlay prefab (relative to Resources/).")]
    private string m_OverlayPrefabPath = string.Empty;

    public string ButtonPrefabPath { get { return m_ButtonPrefabPath; } }
    public string OverlayPrefabPath { get { return m_OverlayPrefabPath; } }
    public bool UseUnscaledTime { get { return m_UseUnscaledTime; } }
}
