using System;
using UnityEngine;

/// <summary>
/// Something a timeline does at a time of its own: TimelineAnimationStarter hands it the
/// timeline's time each frame, and it triggers once when that time reaches m_TriggerTime, until
/// the timeline starts again. Events sort by their time.
/// </summary>
public abstract class TimelineBaseEvent : MonoBehaviour, IComparable<TimelineBaseEvent>
{
    #region Fields

    /// <summary>
    /// Seconds from the timeline's start.
    /// </summary>
    [SerializeField]
    protected float m_TriggerTime;

    private bool m_IsTriggered;

    #endregion

    #region Public methods

    /// <summary>
    /// The timeline starts again: the event can trigger again.
    /// </summary>
    public void OnTimelineStarted()
    {
        m_IsTriggered = false;
    }

    public void OnTimelineUpdated(float time)
    {
        if (!m_IsTriggered && time >= m_TriggerTime)
        {
            m_IsTriggered = true;
            Trigger();
        }
    }

    public int CompareTo(TimelineBaseEvent other)
    {
        return m_TriggerTime.CompareTo(other.m_TriggerTime);
    }

    #endregion

    #region Protected methods

    protected abstract void Trigger();

    #endregion
}
