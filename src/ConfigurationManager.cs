using TelraTia.JsonUtilities;
using UnityEngine;

/// <summary>
/// The game's general settings: the Configs/Configuration file, with the remote values applied.
/// </summary>
public class ConfigurationManager : Singleton<ConfigurationManager>
{
    #region Constants

    private const string CONFIG_KEY = "Configuration";

    #endregion

    #region Fields

    private JSONFile m_Configuration;

    #endregion

    #region Singleton overrides

    protected override void Initialize()
    {
        m_Configuration = ScriptableObject.CreateInstance<JSONFile>();
        m_Configuration.Initialize(JSONFile.DefaultPathWithKey(CONFIG_KEY));
        m_Configuration.UpdateFromSwrve();
    }

    #endregion

    #region Public methods

    /// <summary>
    /// The value of a key, or the default value when the key is missing.
    /// </summary>
    public object GetObjectValue(string key, object defaultValue)
    {
        return m_Configuration.GetObjectValue(key, defaultValue);
    }

    #endregion
}
