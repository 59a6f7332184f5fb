/// <summary>
/// How the list of a scroll item controller moves. The controller asks it each frame how far
/// the list goes.
/// </summary>
public abstract class ScrollBehaviour
{
    #region Fields

    protected ScrollItemController m_ScrollItemController;

    #endregion

    #region Constructors

    protected ScrollBehaviour(ScrollItemController scrollItemController)
    {
        m_ScrollItemController = scrollItemController;
    }

    #endregion

    #region Properties

    public abstract bool IsScrolling { get; }

    #endregion

    #region Public methods

    /// <summary>
    /// The distance the list moves over the frame's time.
    /// </summary>
    public abstract float UpdateScroll(float deltaTime);

    public abstract void StopScroll();

    #endregion
}
