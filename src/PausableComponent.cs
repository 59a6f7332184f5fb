/// <summary>
/// Registers its owner with the PauseManager on creation, so the owner is paused and resumed with
/// the game until it unregisters.
/// </summary>
public class PausableComponent
{
    #region Fields

    private readonly IPausable m_Owner;

    #endregion

    #region Constructors

    public PausableComponent(IPausable owner)
    {
        m_Owner = owner;
        PauseManager.Instance.Register(m_Owner);
    }

    #endregion

    #region Public methods

    public void Unregister()
    {
        PauseManager.Instance.Unregister(m_Owner);
    }

    #endregion
}
