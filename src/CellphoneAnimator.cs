using System;
using UnityEngine;

/// <summary>
/// The cellphone at the bottom of the screen: it scales in and out, and its button triggers the
/// flow action it was given.
/// </summary>
public class CellphoneAnimator : SingletonComponent<CellphoneAnimator>
{
    #region Fields

    [SerializeField]
    private UIButton m_Button;

    [SerializeField]
    private float m_AnimationTime = 0.3f;

    /// <summary>
    /// The phone's screen; lit at alpha 1, dark at 0.
    /// </summary>
    [SerializeField]
    private Renderer m_Screen;

    private string m_ButtonAction;

    private bool m_IsShown = true;

    #endregion

    #region Properties

    public bool IsShown
    {
        get { return m_IsShown; }
    }

    #endregion

    #region Hooks

    protected override void Initialize()
    {
        if (m_Button != null)
        {
            m_Button.ButtonFiredResponse += OnButtonFired;
        }
    }

    #endregion

    #region Public methods

    /// <summary>
    /// The flow action the phone's button triggers.
    /// </summary>
    public void SetButtonAction(string actionKey)
    {
        m_ButtonAction = actionKey;
    }

    /// <summary>
    /// Lights the phone's screen to that alpha.
    /// </summary>
    public void SetScreen(float alpha)
    {
        if (m_Screen != null)
        {
            Color color = m_Screen.material.color;
            color.a = alpha;
            m_Screen.material.color = color;
        }
    }

    public void Show(bool immediate, Action onDone = null)
    {
        Animate(true, immediate, onDone);
    }

    public void Hide(bool immediate, Action onDone = null)
    {
        Animate(false, immediate, onDone);
    }

    #endregion

    #region Private methods

    private void Animate(bool show, bool immediate, Action onDone)
    {
        m_IsShown = show;
        StopAllCoroutines();
        Vector3 from = transform.localScale;
        Vector3 to = show ? Vector3.one : Vector3.zero;
        StartCoroutine(InterpolateValue.Animate(immediate ? 0f : m_AnimationTime, r => transform.localScale = Vector3.Lerp(from, to, r), onDone));
    }

    private void OnButtonFired()
    {
        if (m_IsShown && !string.IsNullOrEmpty(m_ButtonAction))
        {
            FlowManager.Instance.TriggerAction(m_ButtonAction);
        }
    }

    #endregion
}
