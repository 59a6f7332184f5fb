using UnityEngine;

/// <summary>
/// A label showing the text it is given.
/// </summary>
public class LocalizedText : MonoBehaviour
{
    #region Fields

    private string m_Value = string.Empty;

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

    #endregion
}
