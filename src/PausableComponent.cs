/// <summary>
/// Hands the PauseManager's pause and resume on to one pausable, from its creation until it
/// unregisters.
/// </summary>
public class PausableComponent : IObserver
{
    #region Fields

    private readonly IPausable m_Pausable;

    #endregion

    #region Constructors

    public PausableComponent(IPausable pausable)
    {
        m_Pausable = pausable;
        PauseManager.Instance.RegisterObserver(this);
    }

    #endregion

    #region Public methods

    public void Unregister()
    {
        PauseManager.Instance.UnregisterObserver(this);
    }

    #endregion

    #region IObserver

    /// <summary>
    /// The PauseManager sends whether the game is paused now.
    /// </summary>
    public void OnNotify(ISubject subject, object args)
    {
        if ((bool)args)
        {
            m_Pausable.OnPause();
        }
        else
        {
            m_Pausable.OnResume();
        }
    }

    #endregion
}
