using UnityEngine;

/// <summary>
/// A bar moved along a track by touch: its ratio runs from 0 at the min bound to 1 at the max
/// bound, and the bar stands at that point between them.
/// </summary>
public class UISlider : MonoBehaviour
{
    #region Fields

    [SerializeField]
    protected Camera m_Camera;

    [SerializeField]
    protected Transform m_MinBound;

    [SerializeField]
    protected Transform m_MaxBound;

    /// <summary>
    /// The bar moved along the track.
    /// </summary>
    [SerializeField]
    protected Transform m_Bar;

    protected float m_Ratio;

    protected TouchableComponent m_TouchableComponent;

    #endregion

    #region Unity methods

    /// <summary>
    /// Takes the touches and puts the bar at its ratio between the bounds as they stand.
    /// </summary>
    protected virtual void Awake()
    {
        if (m_TouchableComponent == null)
        {
            m_TouchableComponent = new TouchableComponent();
        }
        if (m_Bar != null)
        {
            SetRatio(m_Ratio);
        }
    }

    protected virtual void Start()
    {
    }

    #endregion

    #region Touches

    /// <summary>
    /// A touch on the bar, taken while the touch manager allows it, moves the bar to it.
    /// </summary>
    public virtual bool OnTouchBegan(TouchEvent evt)
    {
        if (!TouchManager.Instance.IsTouchAllowed(m_TouchableComponent.getTouchHandler()))
        {
            return false;
        }
        m_TouchableComponent.getTouchHandler().AddTouch(evt.fingerId);
        UpdateRatio(evt);
        return true;
    }

    public virtual void OnTouchEnded(TouchEvent evt)
    {
        m_TouchableComponent.getTouchHandler().CancelAllTouches();
    }

    #endregion

    #region Protected methods

    /// <summary>
    /// The ratio of the touch's point along the track.
    /// </summary>
    protected virtual void UpdateRatio(TouchEvent evt)
    {
        Vector3 position = m_Camera.ScreenToWorldPoint(evt.position);
        SetRatio(Mathf.InverseLerp(m_MinBound.position.x, m_MaxBound.position.x, position.x));
    }

    protected virtual void SetRatio(float ratio)
    {
        m_Ratio = Mathf.Clamp01(ratio);
        m_Bar.position = Vector3.Lerp(m_MinBound.position, m_MaxBound.position, m_Ratio);
    }

    #endregion
}
