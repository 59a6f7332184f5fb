using UnityEngine;

/// <summary>
/// A component that observes subjects: the subjects it registered with call OnNotify. Derived
/// observers add to Start, OnDestroy and OnNotify.
/// </summary>
public class Observer : MonoBehaviour, IObserver
{
    #region Unity methods

    protected virtual void Start()
    {
    }

    protected virtual void OnDestroy()
    {
    }

    #endregion

    #region IObserver

    public virtual void OnNotify(ISubject subject, object args)
    {
    }

    #endregion
}
