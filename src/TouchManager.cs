using System.Collections.Generic;

/// <summary>
/// Dispatches touches to the game's buttons; the flow turns touches off while it changes views.
/// It knows the buttons a touch is on, so that it can cancel those touches.
/// </summary>
public class TouchManager : SingletonComponent<TouchManager>
{
    #region Fields

    private readonly List<UIButton> m_TouchedButtons = new List<UIButton>();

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

    #endregion
}
