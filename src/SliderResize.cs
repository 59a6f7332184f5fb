using UnityEngine;

/// <summary>
/// Sizes a slider's bar to the share of the content in view: the bar spans that share of the
/// track's length.
/// </summary>
public class SliderResize : MonoBehaviour
{
    #region Fields

    [SerializeField]
    private Transform m_Bar;

    [SerializeField]
    private float m_TrackLength = 1f;

    #endregion

    #region Properties

    /// <summary>
    /// Half the bar's length: how far its ends stand from its centre.
    /// </summary>
    public float BarSize { get; private set; }

    #endregion

    #region Public methods

    /// <summary>
    /// The bar spans the share (0 to 1) of the track.
    /// </summary>
    public void UpdateSize(float share)
    {
        Vector3 scale = m_Bar.localScale;
        scale.x = m_TrackLength * Mathf.Clamp01(share);
        m_Bar.localScale = scale;
        BarSize = scale.x / 2f;
    }

    #endregion
}
