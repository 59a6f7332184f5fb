using System;
using TelraTia.BelnoTra;
using UnityEngine;

/// <summary>
/// A button that responds to touches while touches are handled and it is enabled: down, up (which
/// fires it) and cancel.
/// </summary>
public class UIButton : MonoBehaviour, IBUIButton
{
    #region Fields

    /// <summary>
    /// The button's own sprite.
    /// </summary>
    public AtlasSprite m_Sprite;

    /// <summary>
    /// The icon drawn on the button.
    /// </summary>
    public AtlasSprite m_IconSprite;

    /// <summary>
    /// The sprites the button's own sprite shows while up and while held down; none keeps it.
    /// </summary>
    public string m_ButtonUpSpriteName;

    public string m_ButtonDownSpriteName;

    private bool m_IsEnabled = true;

    #endregion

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
        TouchManager.Instance.SetTouched(this, true);
        ShowSprite(m_ButtonDownSpriteName);
        Respond(ButtonDownResponse);
    }

    /// <summary>
    /// Called by the touch input when a touch ends on the button: the button fires.
    /// </summary>
    public void OnTouchUp()
    {
        TouchManager.Instance.SetTouched(this, false);
        RefreshVisualStartState();
        Respond(ButtonUpResponse);
        Respond(ButtonFiredResponse);
    }

    /// <summary>
    /// Called by the touch input when a touch leaves the button.
    /// </summary>
    public void OnTouchCancel()
    {
        TouchManager.Instance.SetTouched(this, false);
        RefreshVisualStartState();
        Respond(ButtonCancelResponse);
    }

    public void SetEnabled(bool isEnabled)
    {
        m_IsEnabled = isEnabled;
    }

    /// <summary>
    /// Shows the up sprite, as the button stands before any touch.
    /// </summary>
    public void RefreshVisualStartState()
    {
        ShowSprite(m_ButtonUpSpriteName);
    }

    #endregion

    #region Private methods

    private void ShowSprite(string spriteName)
    {
        if (m_Sprite != null && !string.IsNullOrEmpty(spriteName))
        {
            m_Sprite.SwitchSprite(spriteName);
        }
    }

    private void Respond(Action response)
    {
        if (m_IsEnabled && TouchManager.Instance.IsHandlingTouches && response != null)
        {
            response();
        }
    }

    #endregion
}
