using UnityEngine;

/// <summary>
/// One touch as the touch input hands it to what it touches: the finger and its screen position.
/// </summary>
public class TouchEvent
{
    #region Fields

    public int fingerId;

    /// <summary>
    /// The touch's position on the screen, in pixels.
    /// </summary>
    public Vector3 position;

    #endregion
}
