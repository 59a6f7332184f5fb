using System;
using UnityEngine;

/// <summary>
/// Something that happens at a time of a timeline that a TimelineAnimationStarter plays: it is
/// told when the timeline starts and, every frame, the timeline's time. Events sort by their time.
/// </summary>
public class TimelineBaseEvent : MonoBehaviour, IComparable<TimelineBaseEvent>
{
    #region Fields

    /// <summary>
    /// The timeline time, in seconds, the event happens at.
    /// </summary>
    [SerializeField]
    protected float m_Time;

    /// <summary>
    /// Raised once per play, when the timeline's time reaches m_Time.
    /// </summary>
    public event Action Triggered;

    private bool m_HasTriggered;

    #endregion

    #region Public methods

    public virtual void OnTimelineStarted()
    {
        m_HasTriggered = false;
    }

    public virtual void OnTimelineUpdated(float time)
    {
        if (!m_HasTriggered && time >= m_Time)
        {
            m_HasTriggered = true;
            if (Triggered != null)
            {
                Triggered();
            }
        }
    }

    public int CompareTo(TimelineBaseEvent other)
    {
        return other == null ? 1 : m_Time.CompareTo(other.m_Time);
    }

    #endregion
}
