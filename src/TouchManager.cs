using System.Collections.Generic;

/// <summary>
/// Dispatches touches to the game's buttons; the flow turns touches off while it changes views.
/// It knows the buttons a touch is on, so that it can cancel those touches, and while some touch
/// handlers are allowed, only they take touches.
/// </summary>
public class TouchManager : SingletonComponent<TouchManager>
{
    #region Fields

    private readonly List<UIButton> m_TouchedButtons = new List<UIButton>();

    private readonly List<TouchHandler> m_AllowableTouches = new List<TouchHandler>();

    #endregion

    #region Properties

    /// <summary>
    /// While false, touches are ignored.
    /// </summary>
    public bool IsHandlingTouches { get; set; } = true;

    #endregion

    #region Public methods

    /// <summary>
    /// A touch started or ended on the button.
    /// </summary>
    public void SetTouched(UIButton button, bool isTouched)
    {
        m_TouchedButtons.Remove(button);
        if (isTouched)
        {
            m_TouchedButtons.Add(button);
        }
    }

    /// <summary>
    /// Cancels the touches in progress: their buttons get their cancel.
    /// </summary>
    public void CancelAllTouches()
    {
        foreach (UIButton button in m_TouchedButtons.ToArray())
        {
            button.OnTouchCancel();
        }
    }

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
