using System.Collections.Generic;

/// <summary>
/// The game's pause: what handles it (pulses, timers, timelines) stands still while it is on.
/// </summary>
public class PauseManager : SingletonComponent<PauseManager>
{
    #region Fields

    private bool m_IsPaused;

    private readonly List<IPausable> m_Pausables = new List<IPausable>();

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
        m_Pausables.ForEach(p => p.OnPause());
    }

    public void Resume()
    {
        m_IsPaused = false;
        m_Pausables.ForEach(p => p.OnResume());
    }

    /// <summary>
    /// The pausable is paused and resumed with the game from now on.
    /// </summary>
    public void Register(IPausable pausable)
    {
        m_Pausables.Add(pausable);
    }

    public void Unregister(IPausable pausable)
    {
        m_Pausables.Remove(pausable);
    }

    #endregion
}
