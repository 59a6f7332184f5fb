using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Receives the notifications of the subjects it registered with.
/// </summary>
public interface IObserver
{
    void OnNotify(ISubject subject, object args);
}

/// <summary>
/// Notifies its registered observers.
/// </summary>
public interface ISubject
{
    void RegisterObserver(IObserver observer);
    void UnregisterObserver(IObserver observer);
    void NotifyObservers(object args);
}

/// <summary>
/// A component that notifies its registered observers, in the order they registered.
/// </summary>
public class Subject : MonoBehaviour, ISubject
{
    #region Fields

    private readonly List<IObserver> m_Observers = new List<IObserver>();

    #endregion

    #region ISubject

    public void RegisterObserver(IObserver observer)
    {
        if (observer != null && !m_Observers.Contains(observer))
        {
            m_Observers.Add(observer);
        }
    }

    public void UnregisterObserver(IObserver observer)
    {
        m_Observers.Remove(observer);
    }

    /// <summary>
    /// Observers may unregister while being notified.
    /// </summary>
    public void NotifyObservers(object args)
    {
        foreach (IObserver observer in m_Observers.ToArray())
        {
            observer.OnNotify(this, args);
        }
    }

    #endregion
}
