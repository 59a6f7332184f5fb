using UnityEngine;

/// <summary>
/// How the list of a scroll item controller moves. The controller asks it each frame how far
/// the list goes.
/// </summary>
public abstract class ScrollBehaviour
{
    #region Fields

    protected ScrollItemController m_ScrollItemController;

    /// <summary>
    /// The container slots at the top (start) and the bottom (end) of the list's window.
    /// </summary>
    protected int m_TopIndex;

    protected int m_BottomIndex;

    #endregion

    #region Constructors

    protected ScrollBehaviour(ScrollItemController scrollItemController)
    {
        m_ScrollItemController = scrollItemController;
    }

    #endregion

    #region Properties

    public int TopIndex
    {
        get { return m_TopIndex; }
    }

    public abstract bool IsScrolling { get; }

    #endregion

    #region Public methods

    /// <summary>
    /// The distance the list moves over the frame's time.
    /// </summary>
    public abstract float UpdateScroll(float deltaTime);

    public abstract void StopScroll();

    /// <summary>
    /// The containers from the first slot to the last, at the top and bottom of the window.
    /// </summary>
    public void ResetIndices(int containerCount)
    {
        m_TopIndex = 0;
        m_BottomIndex = containerCount - 1;
    }

    /// <summary>
    /// Puts each container at its offset moved by the position offset, towards the list's end,
    /// then lets the containers that left the window switch ends.
    /// </summary>
    public void MoveUpwards(Vector3 positionOffset)
    {
        MoveContainers(positionOffset, true);
    }

    /// <summary>
    /// As MoveUpwards, towards the list's start.
    /// </summary>
    public void MoveDownwards(Vector3 positionOffset)
    {
        MoveContainers(positionOffset, false);
    }

    /// <summary>
    /// Moves the containers that left the window to its other end, with the entries that come
    /// there. A plain list doesn't recycle its containers: each keeps its entry.
    /// </summary>
    public virtual void SwitchItemContainers(Vector3 positionOffset, bool upwards)
    {
    }

    #endregion

    #region Private methods

    private void MoveContainers(Vector3 positionOffset, bool upwards)
    {
        for (int i = 0; i < m_ScrollItemController.ItemContainers.Count; i++)
        {
            m_ScrollItemController.ItemContainers[i].transform.position = m_ScrollItemController.ScrollItemContainersOffset[i] + positionOffset;
        }
        SwitchItemContainers(positionOffset, upwards);
    }

    #endregion
}
