using UnityEngine;

/// <summary>
/// Scrolls a list of entries along x. The list is the assigned scroll data, or the initial one
/// until one is assigned; it goes round, so scrolling past its end starts it again.
/// </summary>
public class ScrollItemController : MonoBehaviour
{
    #region Fields

    /// <summary>
    /// The list scrolled until ScrollData is assigned.
    /// </summary>
    public ScrollData m_InitialScrollData = null;

    private ScrollBehaviour m_ScrollBehaviour = null;

    // How far the list has moved from its start, within its length
    private float m_ScrollPosition = 0f;

    #endregion

    #region Properties

    public ScrollData ScrollData { get; set; }

    /// <summary>
    /// The fastest the list scrolls, in units per second.
    /// </summary>
    public float ScrollVelocity { get; set; }

    public ScrollBehaviour ScrollBehaviour
    {
        get
        {
            if (m_ScrollBehaviour == null)
            {
                m_ScrollBehaviour = new MomentumScrollBehaviour(this);
            }
            return m_ScrollBehaviour;
        }
    }

    /// <summary>
    /// Whether the list has entries to scroll.
    /// </summary>
    public bool IsScrollable
    {
        get { return CurrentScrollData != null && CurrentScrollData.Length > 0f; }
    }

    public bool IsScrolling
    {
        get { return ScrollBehaviour.IsScrolling; }
    }

    private ScrollData CurrentScrollData
    {
        get { return ScrollData != null ? ScrollData : m_InitialScrollData; }
    }

    #endregion

    #region Unity methods

    private void Update()
    {
        if (IsScrolling)
        {
            MoveTo(m_ScrollPosition + ScrollBehaviour.UpdateScroll(Time.deltaTime));
        }
    }

    #endregion

    #region Public methods

    public void StopScroll()
    {
        ScrollBehaviour.StopScroll();
    }

    /// <summary>
    /// Stops the list and puts it back at its start.
    /// </summary>
    public void ResetScrollController()
    {
        StopScroll();
        MoveTo(0f);
    }

    /// <summary>
    /// Lets go of the assigned list: the initial one is scrolled until another is assigned.
    /// </summary>
    public void ClearScrollController()
    {
        ScrollData = null;
    }

    #endregion

    #region Private methods

    private void MoveTo(float position)
    {
        ScrollData scrollData = CurrentScrollData;
        float length = scrollData != null ? scrollData.Length : 0f;
        m_ScrollPosition = length > 0f ? Mathf.Repeat(position, length) : 0f;

        if (scrollData != null)
        {
            Vector3 listPosition = scrollData.transform.localPosition;
            listPosition.x = -m_ScrollPosition;
            scrollData.transform.localPosition = listPosition;
        }
    }

    #endregion
}
