using UnityEngine;

/// <summary>
/// A slot of a scroll list that holds the shown object of one entry.
/// </summary>
public class ItemContainer : MonoBehaviour
{
    #region Fields

    [SerializeField]
    private ScrollDataItem m_ScrollDataItem = null;

    #endregion

    #region Properties

    /// <summary>
    /// The entry whose object the slot holds.
    /// </summary>
    public ScrollDataItem ScrollDataItem
    {
        get { return m_ScrollDataItem; }
    }

    #endregion
}
