using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Runs a set of states, one at a time. The states are the State components on this object and
/// its children; when the current one is done, the context moves to the one it names next.
/// </summary>
public class Context : MonoBehaviour
{
    #region Fields

    /// <summary>
    /// The states of this context, found in Awake.
    /// </summary>
    protected List<State> m_States = new List<State>();

    private State m_CurrentState;

    #endregion

    #region Properties

    public State CurrentState
    {
        get { return m_CurrentState; }
    }

    #endregion

    #region Unity methods

    protected virtual void Awake()
    {
        GetComponentsInChildren<State>(true, m_States);
        foreach (State state in m_States)
        {
            state.AssignContext(this);
        }
    }

    protected virtual void Update()
    {
        if (m_CurrentState == null)
        {
            return;
        }
        if (m_CurrentState.IsDone)
        {
            SetCurrentState(m_CurrentState.GetNextStateId());
        }
        else
        {
            m_CurrentState.UpdateState();
        }
    }

    #endregion

    #region Public methods

    /// <summary>
    /// Ends the current state and begins the one of that id; an empty id, or one no state has,
    /// leaves the context without a current state.
    /// </summary>
    public void SetCurrentState(string stateId)
    {
        if (m_CurrentState != null)
        {
            m_CurrentState.OnEnd();
        }
        m_CurrentState = string.IsNullOrEmpty(stateId) ? null : m_States.Find(s => s.StateId == stateId);
        if (m_CurrentState == null && !string.IsNullOrEmpty(stateId))
        {
            Debug.LogError(name + " has no state " + stateId);
        }
        if (m_CurrentState != null)
        {
            m_CurrentState.OnBegin();
        }
    }

    #endregion
}
