using UnityEngine;

/// <summary>
/// A button that tells its observers its state: ButtonFire when the UIButton on its object fires.
/// </summary>
[RequireComponent(typeof(UIButton))]
public class ButtonComponent : Subject
{
    #region Definitions

    public enum ButtonState
    {
        ButtonFire,
    }

    #endregion

    #region Unity methods

    protected virtual void Awake()
    {
        GetComponent<UIButton>().ButtonFiredResponse += () => NotifyObservers(ButtonState.ButtonFire);
    }

    #endregion
}
