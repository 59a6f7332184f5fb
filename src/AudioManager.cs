using UnityEngine;

/// <summary>
/// The game's sound: sound effects and music are named; nothing is played here.
/// </summary>
public class AudioManager : SingletonComponent<AudioManager>
{
    #region Constants

    public const string IN_GAME_MUSIC = "InGameMusic";

    #endregion

    #region Fields

    private string m_LastSFX;

    private string m_CurrentMusic;

    private int m_MusicStartCount;

    #endregion

    #region Properties

    /// <summary>
    /// The name of the last sound effect played.
    /// </summary>
    public string LastSFX
    {
        get { return m_LastSFX; }
    }

    /// <summary>
    /// The name of the music playing, or null.
    /// </summary>
    public string CurrentMusic
    {
        get { return m_CurrentMusic; }
    }

    /// <summary>
    /// How many times a music was started from its beginning.
    /// </summary>
    public int MusicStartCount
    {
        get { return m_MusicStartCount; }
    }

    #endregion

    #region Public methods

    public void PlaySFX(string sfxName)
    {
        m_LastSFX = sfxName;
    }

    public void PlaySFX(AudioClip clip)
    {
        if (clip != null)
        {
            PlaySFX(clip.name);
        }
    }

    /// <summary>
    /// Plays the in-game music; when it already plays, it only starts over with restart.
    /// </summary>
    public void PlayInGameMusic(bool restart)
    {
        if (restart || m_CurrentMusic != IN_GAME_MUSIC)
        {
            m_CurrentMusic = IN_GAME_MUSIC;
            m_MusicStartCount++;
        }
    }

    #endregion
}
