using UnityEngine;

/// <summary>
/// The list's own touch scrolling: the swipe that throws the list of its scroll item controller.
/// </summary>
public class ScrollTouchController : MonoBehaviour
{
    #region Fields

    [SerializeField]
    private ScrollItemController m_ScrollItemController;

    #endregion

    #region Public methods

    /// <summary>
    /// Lets go of the swipe: the list stops where it is.
    /// </summary>
    public void CancelTouches()
    {
        m_ScrollItemController.StopScroll();
    }

    #endregion
}
