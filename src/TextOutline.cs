using UnityEngine;

/// <summary>
/// A TextMesh drawn with an outline: the outline's copies of the text follow the text and its
/// alpha when refreshed.
/// </summary>
[RequireComponent(typeof(TextMesh))]
public class TextOutline : MonoBehaviour
{
    #region Fields

    [SerializeField]
    private Color m_OutlineColor = Color.black;

    [SerializeField]
    private TextMesh m_Text;

    [SerializeField]
    private TextMesh[] m_Outlines = new TextMesh[0];

    #endregion

    #region Properties

    public Color OutlineColor
    {
        get { return m_OutlineColor; }
    }

    public TextMesh Text
    {
        get { return m_Text; }
    }

    #endregion

    #region Public methods

    /// <summary>
    /// The outline's copies take the text and the alpha of the text.
    /// </summary>
    public void RefreshText()
    {
        Color color = m_OutlineColor;
        color.a = m_Text.color.a;
        foreach (TextMesh outline in m_Outlines)
        {
            outline.text = m_Text.text;
            outline.color = color;
        }
    }

    #endregion
}
