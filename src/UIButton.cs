using System;
using UnityEngine;

/// <summary>
/// A button that fires when tapped, while touches are handled.
/// </summary>
public class UIButton : MonoBehaviour
{
    #region Events

    public event Action ButtonFiredResponse;

    #endregion

    #region Public methods

    /// <summary>
    /// Called by the touch input when the button is tapped.
    /// </summary>
    public void OnTap()
    {
        if (TouchManager.Instance.IsHandlingTouches && ButtonFiredResponse != null)
        {
            ButtonFiredResponse();
        }
    }

    #endregion
}
