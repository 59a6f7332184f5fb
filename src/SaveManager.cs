using System.IO;
using TelraTia.SaveManagerModule.FileStorage;
using UnityEngine;

/// <summary>
/// The game's save data: one signed file under the persistent data path.
/// </summary>
public class SaveManager : Singleton<SaveManager>
{
    #region Constants

    public const string FILE_NAME = "Save.json";

    private const string SALT = "NorleRiaSave";

    #endregion

    #region Fields

    private SignedSaveFile m_SaveFile;

    private bool m_IsFirstLaunch;

    #endregion

    #region Properties

    /// <summary>
    /// True when no save file existed when the data was loaded.
    /// </summary>
    public bool IsFirstLaunch
    {
        get { return m_IsFirstLaunch; }
    }

    #endregion

    #region Singleton overrides

    protected override void Initialize()
    {
        m_SaveFile = new SignedSaveFile(Path.Combine(Application.persistentDataPath, FILE_NAME), SALT);
        // What was saved during play reaches the file when the game quits.
        Application.quitting += () => Save();
    }

    #endregion

    #region Public methods

    /// <summary>
    /// Loads the save file, or creates and signs it when there is none. A file whose signature
    /// does not match is not trusted: its data is dropped and the next save replaces it.
    /// </summary>
    public void Load()
    {
        m_IsFirstLaunch = !File.Exists(m_SaveFile.FilePath);
        try
        {
            m_SaveFile.Load();
        }
        catch (InvalidSignatureException ex)
        {
            Debug.LogError("The save file was changed outside the game: " + ex.Message);
        }

        if (m_IsFirstLaunch)
        {
            Save();
        }
    }

    public bool Save()
    {
        return m_SaveFile.Save();
    }

    /// <summary>
    /// Drops every saved value and writes the emptied file.
    /// </summary>
    public void Clear()
    {
        m_SaveFile.Clear();
        Save();
    }

    public int Load(string key, int defaultValue)
    {
        return m_SaveFile.Load(key, defaultValue);
    }

    public float Load(string key, float defaultValue)
    {
        return m_SaveFile.Load(key, defaultValue);
    }

    public string Load(string key, string defaultValue)
    {
        return m_SaveFile.Load(key, defaultValue);
    }

    public void Save(string key, object value)
    {
        m_SaveFile.Save(key, value);
    }

    #endregion
}
