using System.Collections.Generic;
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

    /// <summary>
    /// The looping sounds playing, by tag, with the clip each ends on.
    /// </summary>
    private readonly Dictionary<string, AudioClip> m_LoopingSFX = new Dictionary<string, AudioClip>();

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

    public void StopMusic()
    {
        m_CurrentMusic = null;
    }

    /// <summary>
    /// Plays the start clip (if any), then loops the loop clip under the tag until
    /// StopLoopingSFX, which plays the end clip.
    /// </summary>
    public void PlayLoopingSFX(string tag, AudioClip startClip, AudioClip loopClip, AudioClip endClip)
    {
        PlaySFX(startClip);
        PlaySFX(loopClip);
        m_LoopingSFX[tag] = endClip;
    }

    /// <summary>
    /// Ends the loop of the tag with its end clip; nothing when it isn't playing.
    /// </summary>
    public void StopLoopingSFX(string tag)
    {
        AudioClip endClip;
        if (m_LoopingSFX.TryGetValue(tag, out endClip))
        {
            m_LoopingSFX.Remove(tag);
            PlaySFX(endClip);
        }
    }

    #endregion
}
