using System;
using TelraTia.BelnoTra;
using UnityEngine;

/// <summary>
/// A button that responds to touches while touches are handled: down, up (which fires it) and
/// cancel.
/// </summary>
public class UIButton : MonoBehaviour, IBUIButton
{
    #region Events

    public event Action ButtonDownResponse;

    public event Action ButtonUpResponse;

    public event Action ButtonCancelResponse;

    public event Action ButtonFiredResponse;

    #endregion

    #region Public methods

    /// <summary>
    /// Called by the touch input when a touch starts on the button.
    /// </summary>
    public void OnTouchDown()
    {
        Respond(ButtonDownResponse);
    }

    /// <summary>
    /// Called by the touch input when a touch ends on the button: the button fires.
    /// </summary>
    public void OnTouchUp()
    {
        Respond(ButtonUpResponse);
        Respond(ButtonFiredResponse);
    }

    /// <summary>
    /// Called by the touch input when a touch leaves the button.
    /// </summary>
    public void OnTouchCancel()
    {
        Respond(ButtonCancelResponse);
    }

    #endregion

    #region Private methods

    private static void Respond(Action response)
    {
        if (TouchManager.Instance.IsHandlingTouches && response != null)
        {
            response();
        }
    }

    #endregion
}
