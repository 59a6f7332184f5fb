using UnityEngine;

/// <summary>
/// One step of a Context. The context begins it, updates it every frame and, once it is done,
/// moves on to the state that GetNextStateId names.
/// </summary>
public class State : MonoBehaviour
{
    #region Fields

    /// <summary>
    /// The context this state belongs to.
    /// </summary>
    protected Context m_CurrentContext;

    /// <summary>
    /// Set by the state when its work is over; the context then moves on.
    /// </summary>
    protected bool m_IsDone;

    #endregion

    #region Properties

    /// <summary>
    /// The id the context finds this state by.
    /// </summary>
    public string StateId { get; protected set; }

    public bool IsDone
    {
        get { return m_IsDone; }
    }

    #endregion

    #region Public methods

    /// <summary>
    /// Called once by the context that found this state.
    /// </summary>
    public virtual void AssignContext(Context context)
    {
        m_CurrentContext = context;
    }

    /// <summary>
    /// Called when the context makes this state current.
    /// </summary>
    public virtual void OnBegin()
    {
        m_IsDone = false;
    }

    /// <summary>
    /// Called every frame while this state is current.
    /// </summary>
    public virtual void UpdateState()
    {
    }

    /// <summary>
    /// Called when the context leaves this state.
    /// </summary>
    public virtual void OnEnd()
    {
    }

    /// <summary>
    /// The state to go to once this one is done; null or empty stops there.
    /// </summary>
    public virtual string GetNextStateId()
    {
        return null;
    }

    #endregion
}
