using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// A panel that slides between its shown position, where it was placed, and that position
/// offset by m_HiddenPositionDiff. It is hidden only once it has arrived there; while moving it is
/// neither. When asked to, it reports the end of a move through PanelAnimationComplete, with
/// whether it is now hidden.
/// </summary>
public class UIPanel : MonoBehaviour
{
    #region Fields

    /// <summary>
    /// The offset from the shown position to the hidden one.
    /// </summary>
    public Vector3 m_HiddenPositionDiff = Vector3.zero;

    [SerializeField]
    private float m_AnimationTime = 0.25f;

    private Vector3 m_ShownPosition = Vector3.zero;
    private bool m_IsHidden = false;
    private Coroutine m_Animation = null;

    #endregion

    #region Events

    public event Action<bool> PanelAnimationComplete;

    #endregion

    #region Properties

    public bool IsHidden
    {
        get { return m_IsHidden; }
    }

    #endregion

    #region Unity methods

    private void Awake()
    {
        m_ShownPosition = transform.localPosition;
    }

    #endregion

    #region Public methods

    /// <summary>
    /// Moves the panel to its shown position, sliding over the animation time when animated.
    /// Notify raises PanelAnimationComplete on arrival; the time is unscaled when asked.
    /// </summary>
    public void Show(bool animate, bool notify, bool useUnscaledTime)
    {
        MoveTo(false, animate, notify, useUnscaledTime);
    }

    /// <summary>
    /// Moves the panel to its hidden position, as Show does to the shown one.
    /// </summary>
    public void Hide(bool animate, bool notify, bool useUnscaledTime)
    {
        MoveTo(true, animate, notify, useUnscaledTime);
    }

    public void HideImmediate(bool notify)
    {
        MoveTo(true, false, notify, false);
    }

    #endregion

    #region Private methods

    /// <summary>
    /// A panel already resting at the target arrives at once, even when animated.
    /// </summary>
    private void MoveTo(bool hide, bool animate, bool notify, bool useUnscaledTime)
    {
        Vector3 target = hide ? m_ShownPosition + m_HiddenPositionDiff : m_ShownPosition;
        bool isResting = m_Animation == null && m_IsHidden == hide && transform.localPosition == target;

        if (m_Animation != null)
        {
            StopCoroutine(m_Animation);
            m_Animation = null;
        }

        if (animate && !isResting && m_AnimationTime > 0f && gameObject.activeInHierarchy)
        {
            m_IsHidden = false;
            m_Animation = StartCoroutine(Slide(target, hide, notify, useUnscaledTime));
        }
        else
        {
            Arrive(target, hide, notify);
        }
    }

    private IEnumerator Slide(Vector3 target, bool hide, bool notify, bool useUnscaledTime)
    {
        Vector3 start = transform.localPosition;
        float time = 0f;
        while (time < m_AnimationTime)
        {
            yield return null;
            time += useUnscaledTime ? Time.unscaledDeltaTime : Time.deltaTime;
            transform.localPosition = Vector3.Lerp(start, target, Mathf.SmoothStep(0f, 1f, time / m_AnimationTime));
        }
        m_Animation = null;
        Arrive(target, hide, notify);
    }

    private void Arrive(Vector3 target, bool hide, bool notify)
    {
        transform.localPosition = target;
        m_IsHidden = hide;
        if (notify && PanelAnimationComplete != null)
        {
            PanelAnimationComplete(hide);
        }
    }

    #endregion
}
