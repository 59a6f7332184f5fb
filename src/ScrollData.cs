using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The entries of a scroll list: the ScrollDataItem children of this object, laid out one after
/// another along x.
/// </summary>
public class ScrollData : MonoBehaviour
{
    #region Fields

    /// <summary>
    /// The listed entries, in the order of the children.
    /// </summary>
    public List<ScrollDataItem> m_ComponentList = new List<ScrollDataItem>();

    /// <summary>
    /// The distance from the start of one entry to the start of the next.
    /// </summary>
    [SerializeField]
    private float m_ItemSpacing = 100f;

    #endregion

    #region Properties

    public List<ScrollDataItem> ComponentList
    {
        get { return m_ComponentList; }
    }

    /// <summary>
    /// The length of the listed entries, spacing included.
    /// </summary>
    public float Length
    {
        get { return m_ComponentList.Count * m_ItemSpacing; }
    }

    #endregion

    #region Public methods

    /// <summary>
    /// Lists again the children whose entry is shown, and lays them out from the start.
    /// </summary>
    public void RefreshComponentList()
    {
        m_ComponentList.Clear();
        for (int i = 0; i < transform.childCount; i++)
        {
            ScrollDataItem item = transform.GetChild(i).GetComponent<ScrollDataItem>();
            if (item != null && item.IsDisplayed)
            {
                item.transform.localPosition = new Vector3(m_ComponentList.Count * m_ItemSpacing, 0f, 0f);
                m_ComponentList.Add(item);
            }
        }
    }

    #endregion
}
