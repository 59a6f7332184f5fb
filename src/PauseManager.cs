/// <summary>
/// The game's pause: what handles it (pulses, timers, timelines) stands still while it is on.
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
    }

    public void Resume()
    {
        m_IsPaused = false;
    }

    #endregion
}
