using UnityEngine;

/// <summary>
/// A full-screen blocker: while a fame payoff runs, its touch handler is the only one the touch
/// manager lets touches through to.
/// </summary>
public class TouchBlocker : MonoBehaviour
{
    #region Fields

    public TouchableComponent blockingComponent = new TouchableComponent();

    #endregion
}
