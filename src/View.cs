using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A screen of the flow. FlowManager loads its scene, then opens, closes and focuses it; each
/// sequence ends by calling FlowManager back, and each state change notifies the observers with
/// the flow parameters.
/// </summary>
public class View : Subject
{
    #region Definitions

    public enum eStateId
    {
        NONE,
        LOADED,
        OPENING,
        OPENED,
        FOCUS_LOSING,
        FOCUS_LOST,
        FOCUS_GAINING,
        CLOSING,
        CLOSED,
    }

    #endregion

    #region Fields

    [Tooltip("Whether the actions queued while the flow was busy are replayed once this view is up.")]
    [SerializeField]
    private bool m_HandlesQueuedActions = true;

    private eStateId m_State = eStateId.NONE;

    /// <summary>
    /// The parameters of the last flow call.
    /// </summary>
    protected Dictionary<string, object> m_Parameters = new Dictionary<string, object>();

    #endregion

    #region Properties

    /// <summary>
    /// The key of the view in the flow.
    /// </summary>
    public string Key { get; set; }

    /// <summary>
    /// While true, FlowManager waits before pushing the view.
    /// </summary>
    public bool IsLoading { get; protected set; }

    public bool HandlesQueuedActions
    {
        get { return m_HandlesQueuedActions; }
    }

    public eStateId State
    {
        get { return m_State; }
    }

    #endregion

    #region Unity methods

    protected virtual void Awake()
    {
    }

    protected virtual void OnDestroy()
    {
    }

    #endregion

    #region Flow calls

    public virtual void OnViewLoaded(Dictionary<string, object> parameters)
    {
        SetState(eStateId.LOADED, parameters);
    }

    public virtual void OpenView(Dictionary<string, object> parameters)
    {
        SetState(eStateId.OPENING, parameters);
        StartOpeningSequence();
    }

    public virtual void CloseView(Dictionary<string, object> parameters)
    {
        SetState(eStateId.CLOSING, parameters);
        StartClosingSequence();
    }

    public virtual void LoseFocus(Dictionary<string, object> parameters)
    {
        SetState(eStateId.FOCUS_LOSING, parameters);
        StartFocusLosingSequence();
    }

    public virtual void GainFocus(Dictionary<string, object> parameters)
    {
        SetState(eStateId.FOCUS_GAINING, parameters);
        StartFocusGainingSequence();
    }

    /// <summary>
    /// Called when an action targets this view while it is already on top.
    /// </summary>
    public virtual void HandleAction(string actionKey, Dictionary<string, object> parameters)
    {
        m_Parameters = parameters;
    }

    /// <summary>
    /// Called before an action leaves this view; returning false cancels the action.
    /// </summary>
    public virtual bool OnTriggerAction(string actionKey, Dictionary<string, object> parameters)
    {
        return true;
    }

    /// <summary>
    /// The value of a parameter of the last flow call, or null.
    /// </summary>
    public object GetParameter(string key)
    {
        object value;
        return m_Parameters.TryGetValue(key, out value) ? value : null;
    }

    #endregion

    #region Sequences

    protected virtual void StartOpeningSequence()
    {
        SetState(eStateId.OPENED, m_Parameters);
        OnViewOpened();
        SingletonComponent<FlowManager>.Instance.OnViewOpenedOrFocusGained();
    }

    protected virtual void StartClosingSequence()
    {
        StartCoroutine(EndClosingSequence());
    }

    /// <summary>
    /// A closing sequence lasts a frame at least, as its animation would: an action arriving
    /// meanwhile (the second CLOSE of a dialog's button) finds the flow busy.
    /// </summary>
    private IEnumerator EndClosingSequence()
    {
        yield return null;
        SetState(eStateId.CLOSED, m_Parameters);
        OnViewClosed();
        SingletonComponent<FlowManager>.Instance.OnViewClosedOrFocusLost(m_Parameters);
    }

    protected virtual void StartFocusLosingSequence()
    {
        SetState(eStateId.FOCUS_LOST, m_Parameters);
        SingletonComponent<FlowManager>.Instance.OnViewClosedOrFocusLost(m_Parameters);
    }

    protected virtual void StartFocusGainingSequence()
    {
        SetState(eStateId.OPENED, m_Parameters);
        SingletonComponent<FlowManager>.Instance.OnViewOpenedOrFocusGained();
    }

    /// <summary>
    /// Called once the opening sequence is over.
    /// </summary>
    protected virtual void OnViewOpened()
    {
    }

    /// <summary>
    /// Called once the closing sequence is over.
    /// </summary>
    protected virtual void OnViewClosed()
    {
    }

    #endregion

    #region Private methods

    private void SetState(eStateId state, Dictionary<string, object> parameters)
    {
        m_State = state;
        m_Parameters = parameters ?? new Dictionary<string, object>();
        NotifyObservers(m_Parameters);
    }

    #endregion
}
