using System.Collections.Generic;

/// <summary>
/// The touches a touchable object is handling; cancelling them ends them all.
/// </summary>
public class TouchHandler
{
    #region Fields

    private readonly List<int> m_Touches = new List<int>();

    #endregion

    #region Public methods

    public void AddTouch(int fingerId)
    {
        m_Touches.Add(fingerId);
    }

    public void CancelAllTouches()
    {
        m_Touches.Clear();
    }

    #endregion
}
