using UnityEngine;

/// <summary>
/// Align the current transform along x to an edge or the center of another renderer's bounds.
/// </summary>
public class AlignToRenderer : MonoBehaviour
{
    private enum eAlignment
    {
        LEFT,
        CENTER,
        RIGHT
    }

    [SerializeField]
    private Renderer m_TargetRenderer = null;

    [SerializeField]
    private eAlignment m_Alignment = eAlignment.CENTER;

    [SerializeField]
    private float m_Offset = 0f;

    /// <summary>
    /// Realign the position to the target renderer's bounds
    /// </summary>
    public void Realign()
    {
        if (m_TargetRenderer != null)
        {
            Bounds bounds = m_TargetRenderer.bounds;
            Vector3 position = this.transform.position;
            position.x = (m_Alignment == eAlignment.LEFT ? bounds.min.x : m_Alignment == eAlignment.RIGHT ? bounds.max.x : bounds.center.x) + m_Offset;
            this.transform.position = position;
        }
    }
}
