using System;
using UnityEngine;

/// <summary>
/// Something shown and hidden through an animation of m_AnimationTime seconds. Subclasses react
/// to the start and the end of each, and to every animation frame with a ratio from 0 to 1.
/// </summary>
public class ShowHideBase : MonoBehaviour
{
    #region Fields

    /// <summary>
    /// Length of the show and hide animations in seconds.
    /// </summary>
    [SerializeField]
    protected float m_AnimationTime = 0.3f;

    private bool m_IsShown;

    private bool m_IsAnimating;

    private float m_CurrentTime;

    private Action m_OnDone;

    #endregion

    #region Properties

    /// <summary>
    /// True from the start of a show until the start of a hide.
    /// </summary>
    public bool IsShown
    {
        get { return m_IsShown; }
    }

    #endregion

    #region Unity methods

    protected virtual void Update()
    {
        StateIndependentUpdate();
        if (!m_IsAnimating)
        {
            return;
        }
        m_CurrentTime += Time.deltaTime;
        float ratio = m_AnimationTime > 0f ? Mathf.Clamp01(m_CurrentTime / m_AnimationTime) : 1f;
        AnimationUpdate(ratio);
        if (ratio >= 1f)
        {
            EndAnimation();
        }
    }

    #endregion

    #region Public methods

    /// <summary>
    /// Stops any animation running.
    /// </summary>
    public virtual void Initialize()
    {
        m_IsAnimating = false;
        m_OnDone = null;
    }

    /// <summary>
    /// Shows, over the animation or at once; onDone is called once shown.
    /// </summary>
    public void Show(bool immediate = false, Action onDone = null)
    {
        m_IsShown = true;
        StartAnimation(immediate, onDone, OnShowStart);
    }

    /// <summary>
    /// Hides, over the animation or at once; onDone is called once hidden.
    /// </summary>
    public void Hide(bool immediate = false, Action onDone = null)
    {
        m_IsShown = false;
        StartAnimation(immediate, onDone, OnHideStart);
    }

    #endregion

    #region Protected methods

    protected virtual void OnShowStart()
    {
    }

    protected virtual void OnShown()
    {
    }

    protected virtual void OnHideStart()
    {
    }

    protected virtual void OnHidden()
    {
    }

    /// <summary>
    /// Each frame of a show or hide, with the part of the animation done.
    /// </summary>
    protected virtual void AnimationUpdate(float ratio)
    {
    }

    /// <summary>
    /// Every frame, animating or not.
    /// </summary>
    protected virtual void StateIndependentUpdate()
    {
    }

    #endregion

    #region Private methods

    private void StartAnimation(bool immediate, Action onDone, Action onStart)
    {
        m_OnDone = onDone;
        m_CurrentTime = 0f;
        m_IsAnimating = true;
        onStart();
        if (immediate)
        {
            AnimationUpdate(1f);
            EndAnimation();
        }
    }

    private void EndAnimation()
    {
        m_IsAnimating = false;
        if (m_IsShown)
        {
            OnShown();
        }
        else
        {
            OnHidden();
        }
        Action onDone = m_OnDone;
        m_OnDone = null;
        if (onDone != null)
        {
            onDone();
        }
    }

    #endregion
}
