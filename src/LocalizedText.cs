using UnityEngine;

/// <summary>
/// A label showing the text it is given.
/// </summary>
public class LocalizedText : MonoBehaviour
{
    #region Fields

    private string m_Value = string.Empty;

    /// <summary>
    /// The string-table key the label shows when refreshed; none leaves the text as given.
    /// </summary>
    [SerializeField]
    private string m_Key = string.Empty;

    #endregion

    #region Properties

    public string Value
    {
        get { return m_Value; }
    }

    #endregion

    #region Public methods

    public void UpdateText(string text)
    {
        m_Value = text ?? string.Empty;
    }

    /// <summary>
    /// Shows the key's text in the current language again.
    /// </summary>
    public void RefreshText()
    {
        if (!string.IsNullOrEmpty(m_Key))
        {
            UpdateText(LocalizationManager.Instance.GetLocalizedString(m_Key));
        }
    }

    #endregion
}
