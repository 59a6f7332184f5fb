using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Scrolls a list of entries along x. The list is the assigned scroll data, or the initial one
/// until one is assigned; it goes round, so scrolling past its end starts it again. A list shown
/// through containers places them one after another from the begin clipping point, each showing
/// the entry its slot refers to, and tells its observers when a scroll is finished.
/// </summary>
public class ScrollItemController : BaseItemController
{
    #region Fields

    /// <summary>
    /// The list scrolled until ScrollData is assigned.
    /// </summary>
    public ScrollData m_InitialScrollData = null;

    private ScrollBehaviour m_ScrollBehaviour = null;

    // How far the list has moved from its start, within its length
    private float m_ScrollPosition = 0f;

    /// <summary>
    /// The window of the list: the containers past these points are out of view.
    /// </summary>
    [SerializeField]
    private Transform m_BeginClippingPoint = null;

    [SerializeField]
    private Transform m_EndClippingPoint = null;

    /// <summary>
    /// The slots that show the entries, each with the collider that gives its size.
    /// </summary>
    [SerializeField]
    private List<GameObject> m_ItemContainers = new List<GameObject>();

    [SerializeField]
    private bool m_IsVertical = false;

    [SerializeField]
    private bool m_IsLoopable = true;

    /// <summary>
    /// The space between two containers.
    /// </summary>
    [SerializeField]
    private float m_PaddingPerItem = 0f;

    // For each container, the index of the entry it shows and its position at no scroll
    private int[] m_ScrollItemReferenceIndex = new int[0];
    private Vector3[] m_ScrollItemContainersOffset = new Vector3[0];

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
        set { m_ScrollBehaviour = value; }
    }

    public Transform BeginClippingPoint
    {
        get { return m_BeginClippingPoint; }
    }

    public Transform EndClippingPoint
    {
        get { return m_EndClippingPoint; }
    }

    public List<GameObject> ItemContainers
    {
        get { return m_ItemContainers; }
    }

    public int[] ScrollItemReferenceIndex
    {
        get { return m_ScrollItemReferenceIndex; }
    }

    public Vector3[] ScrollItemContainersOffset
    {
        get { return m_ScrollItemContainersOffset; }
    }

    public bool IsVertical
    {
        get { return m_IsVertical; }
    }

    public bool IsLoopable
    {
        get { return m_IsLoopable; }
    }

    public float PaddingPerItem
    {
        get { return m_PaddingPerItem; }
    }

    /// <summary>
    /// The entry nearest the middle of the window, as FindSelectedComponent last found it.
    /// </summary>
    public ScrollDataItem SelectedItem { get; private set; }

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

    /// <summary>
    /// Shows the first entries in the containers, one after another from the begin clipping
    /// point along the list's axis; the containers left without an entry are hidden.
    /// </summary>
    public void InitializeContainers()
    {
        int count = m_ItemContainers.Count;
        int dataCount = ScrollData.ComponentList.Count;
        m_ScrollItemReferenceIndex = new int[count];
        m_ScrollItemContainersOffset = new Vector3[count];
        Vector3 position = m_BeginClippingPoint.position;
        for (int i = 0; i < count; i++)
        {
            m_ItemContainers[i].SetActive(i < dataCount);
            if (i < dataCount)
            {
                m_ScrollItemReferenceIndex[i] = i;
                UpdateContainerImage(i);
                Vector3 size = m_ItemContainers[i].GetComponent<Collider>().bounds.size;
                Vector3 step = m_IsVertical ? Vector3.down * (size.y + m_PaddingPerItem) : Vector3.right * (size.x + m_PaddingPerItem);
                m_ItemContainers[i].transform.position = position + step / 2f;
                position += step;
            }
            m_ScrollItemContainersOffset[i] = m_ItemContainers[i].transform.position;
        }
        ScrollBehaviour.ResetIndices(Mathf.Min(count, dataCount));
    }

    /// <summary>
    /// The container slot at the top of the window.
    /// </summary>
    public int GetTopIndex()
    {
        return ScrollBehaviour.TopIndex;
    }

    public int GetNextIndex(int index)
    {
        return (index + 1) % m_ItemContainers.Count;
    }

    public int GetPreviousIndex(int index)
    {
        return (index + m_ItemContainers.Count - 1) % m_ItemContainers.Count;
    }

    /// <summary>
    /// The entry after that one; past the last, the first when the list loops, else the last.
    /// </summary>
    public int GetNextDataIndex(int dataIndex)
    {
        int count = ScrollData.ComponentList.Count;
        return m_IsLoopable ? (dataIndex + 1) % count : Mathf.Min(dataIndex + 1, count - 1);
    }

    public int GetPreviousDataIndex(int dataIndex)
    {
        int count = ScrollData.ComponentList.Count;
        return m_IsLoopable ? (dataIndex + count - 1) % count : Mathf.Max(dataIndex - 1, 0);
    }

    /// <summary>
    /// Puts the shown object of the slot's entry into the container, in place of the one it
    /// showed, which goes back to its entry.
    /// </summary>
    public void UpdateContainerImage(int index)
    {
        foreach (ScrollDataItem shownItem in ScrollData.ComponentList)
        {
            if (shownItem.m_ToBeDisplayed != null && shownItem.m_ToBeDisplayed.transform.parent == m_ItemContainers[index].transform)
            {
                shownItem.m_ToBeDisplayed.transform.SetParent(shownItem.transform, false);
            }
        }
        ScrollDataItem item = ScrollData.ComponentList[m_ScrollItemReferenceIndex[index]];
        GameObject shown = item.m_ToBeDisplayed != null ? item.m_ToBeDisplayed : item.gameObject;
        shown.transform.SetParent(m_ItemContainers[index].transform, false);
        shown.transform.localPosition = Vector3.zero;
    }

    /// <summary>
    /// How far across the list's axis the container moves so that the entry it shows lines up
    /// with the others' tops (or fronts): half the difference of their sizes.
    /// </summary>
    public float GetScrollItemContainerAdjustment(GameObject container)
    {
        int index = m_ItemContainers.IndexOf(container);
        Collider item = ScrollData.ComponentList[m_ScrollItemReferenceIndex[index]].m_ItemCollider;
        Bounds bounds = container.GetComponent<Collider>().bounds;
        if (item == null)
        {
            return 0f;
        }
        return m_IsVertical ? item.bounds.extents.x - bounds.extents.x : bounds.extents.y - item.bounds.extents.y;
    }

    /// <summary>
    /// Finds the entry whose container is nearest the middle of the window.
    /// </summary>
    public void FindSelectedComponent()
    {
        Vector3 middle = (m_BeginClippingPoint.position + m_EndClippingPoint.position) / 2f;
        float nearest = float.MaxValue;
        for (int i = 0; i < m_ItemContainers.Count; i++)
        {
            float distance = Vector3.Distance(m_ItemContainers[i].transform.position, middle);
            if (m_ItemContainers[i].activeSelf && distance < nearest)
            {
                nearest = distance;
                SelectedItem = ScrollData.ComponentList[m_ScrollItemReferenceIndex[i]];
            }
        }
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
