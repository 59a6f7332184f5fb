using System.Collections.Generic;

/// <summary>
/// Dispatches touches to the game's buttons; the flow turns touches off while it changes views.
/// </summary>
public class TouchManager : SingletonComponent<TouchManager>
{
    #region Properties

    /// <summary>
    /// While false, touches are ignored.
    /// </summary>
    public bool IsHandlingTouches { get; set; } = true;

    #endregion

    #region Fields

    private readonly List<TouchHandler> m_AllowableTouches = new List<TouchHandler>();

    #endregion

    #region Public methods

    /// <summary>
    /// While some handlers are allowed, only they take touches.
    /// </summary>
    public void AddToAllowableTouches(TouchHandler handler)
    {
        m_AllowableTouches.Add(handler);
    }

    public void ClearAllowableTouches()
    {
        m_AllowableTouches.Clear();
    }

    /// <summary>
    /// Whether touches reach the handler: touches are handled and, when some handlers are allowed,
    /// it is one of them.
    /// </summary>
    public bool IsTouchAllowed(TouchHandler handler)
    {
        return IsHandlingTouches && (m_AllowableTouches.Count == 0 || m_AllowableTouches.Contains(handler));
    }

    #endregion
}
