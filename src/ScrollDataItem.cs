using UnityEngine;

/// <summary>
/// One entry of a scroll list, found among the children of its ScrollData.
/// </summary>
public class ScrollDataItem : MonoBehaviour
{
    #region Fields

    /// <summary>
    /// The object the list shows for this entry; the entry's own object when unset. The entry is
    /// listed only while that object is active.
    /// </summary>
    public GameObject m_ToBeDisplayed = null;

    /// <summary>
    /// The collider whose bounds give the entry's size in the list.
    /// </summary>
    public Collider m_ItemCollider = null;

    [SerializeField]
    private string m_ItemId = string.Empty;

    #endregion

    #region Properties

    /// <summary>
    /// The name of the entry, e.g. the app a cross-promo entry shows.
    /// </summary>
    public string ItemId
    {
        get { return m_ItemId; }
        set { m_ItemId = value; }
    }

    /// <summary>
    /// Whether the list shows this entry.
    /// </summary>
    public bool IsDisplayed
    {
        get { return (m_ToBeDisplayed != null ? m_ToBeDisplayed : gameObject).activeSelf; }
    }

    #endregion
}
