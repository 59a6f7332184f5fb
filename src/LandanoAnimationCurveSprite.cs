using UnityEngine;

/// <summary>
/// A sprite whose renderer an animation can switch on and off through a curve value.
/// </summary>
public class LandanoAnimationCurveSprite : AtlasSprite
{
    #region Fields

    [SerializeField]
    private bool m_IsAnimatingRenderer = true;

    [SerializeField]
    private float m_IsRendererEnabled = 1.0f;

    #endregion

    #region Properties

    /// <summary>
    /// Whether the animation drives the renderer; when false, the renderer keeps the value set on
    /// IsRendererEnabled.
    /// </summary>
    public bool IsAnimatingRenderer
    {
        get { return m_IsAnimatingRenderer; }
        set { m_IsAnimatingRenderer = value; }
    }

    /// <summary>
    /// The curve value of the renderer: above 0 it is shown, at 0 it is hidden.
    /// </summary>
    public float IsRendererEnabled
    {
        get { return m_IsRendererEnabled; }
        set
        {
            m_IsRendererEnabled = value;
            MeshRenderer.enabled = value > 0.0f;
        }
    }

    #endregion
}
