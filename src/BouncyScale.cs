using System;
using UnityEngine;

/// <summary>
/// Bounces the scale of an object: after an optional delay, its scale follows m_Curve (a factor
/// of its original scale over time), then onDone is called.
/// </summary>
public class BouncyScale : MonoBehaviour
{
    #region Fields

    [SerializeField]
    private GameObject m_ItemToScale;

    /// <summary>
    /// Factor of the original scale over time; the last key ends the bounce.
    /// </summary>
    [SerializeField]
    private AnimationCurve m_Curve = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(0.2f, 1.2f), new Keyframe(0.3f, 0.9f), new Keyframe(0.4f, 1f));

    /// <summary>
    /// Seconds before a bounce starts, unless StartBounce is given its own delay.
    /// </summary>
    [SerializeField]
    private float m_Delay;

    private Vector3 m_OriginalScale = Vector3.one;

    private bool m_IsBouncing;

    private bool m_HasStarted;

    private float m_CurrentTime;

    private Action m_OnDone;

    private Action m_OnStartBounce;

    #endregion

    #region Properties

    public GameObject ItemToScale
    {
        get { return m_ItemToScale; }
    }

    /// <summary>
    /// Delay and bounce, in seconds.
    /// </summary>
    public float TotalTime
    {
        get { return m_Delay + Duration; }
    }

    private float Duration
    {
        get { return m_Curve.length > 0 ? m_Curve[m_Curve.length - 1].time : 0f; }
    }

    #endregion

    #region Unity methods

    private void Awake()
    {
        if (m_ItemToScale == null)
        {
            m_ItemToScale = gameObject;
        }
        m_OriginalScale = m_ItemToScale.transform.localScale;
    }

    private void Update()
    {
        if (!m_IsBouncing)
        {
            return;
        }
        m_CurrentTime += Time.deltaTime;
        if (m_CurrentTime < 0f)
        {
            return;
        }
        if (!m_HasStarted)
        {
            m_HasStarted = true;
            if (m_OnStartBounce != null)
            {
                m_OnStartBounce();
            }
        }
        SetScaleAt(m_CurrentTime);
        if (m_CurrentTime >= Duration)
        {
            // Cleared before the call, which may start the next bounce.
            Action onDone = m_OnDone;
            StopBounce(false);
            if (onDone != null)
            {
                onDone();
            }
        }
    }

    #endregion

    #region Public methods

    /// <summary>
    /// Stops any bounce; with setStartScale, the object takes the scale the bounce starts at.
    /// </summary>
    public void Initialize(bool setStartScale)
    {
        StopBounce(false);
        if (setStartScale)
        {
            SetScaleAt(0f);
        }
    }

    /// <summary>
    /// Bounces after the set delay; onStartBounce is called when the delay is over.
    /// </summary>
    public void StartBounce(Action onDone = null, Action onStartBounce = null)
    {
        StartBounce(m_Delay, onDone, onStartBounce);
    }

    public void StartBounce(float delay, Action onDone, Action onStartBounce)
    {
        m_OnDone = onDone;
        m_OnStartBounce = onStartBounce;
        m_CurrentTime = -delay;
        m_HasStarted = false;
        m_IsBouncing = true;
    }

    /// <summary>
    /// Stops the bounce without calling its callbacks; with setEndScale, the object takes the
    /// scale the bounce ends at.
    /// </summary>
    public void StopBounce(bool setEndScale)
    {
        m_IsBouncing = false;
        m_OnDone = null;
        m_OnStartBounce = null;
        if (setEndScale)
        {
            SetScaleAt(Duration);
        }
    }

    #endregion

    #region Private methods

    private void SetScaleAt(float time)
    {
        m_ItemToScale.transform.localScale = m_OriginalScale * m_Curve.Evaluate(time);
    }

    #endregion
}
