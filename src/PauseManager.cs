/// <summary>
/// The game's pause: what handles it (pulses, timers, timelines) stands still while it is on. Its
/// observers are told whether it is paused at each pause and resume.
/// </summary>
public class PauseManager : SingletonComponent<PauseManager>
{
    #region Fields

    private bool m_IsPaused;

    #endregion

    #region Properties

    public bool IsPaused
    {
        get { return m_IsPaused; }
    }

    #endregion

    #region Public methods

    public void Pause()
    {
        m_IsPaused = true;
        NotifyObservers(m_IsPaused);
    }

    public void Resume()
    {
        m_IsPaused = false;
        NotifyObservers(m_IsPaused);
    }

    #endregion
}
