using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Serialization;

/// <summary>
/// Starts a timeline animation on a GameObject, can have a delay
/// </summary>
[RequireComponent(typeof(PlayableDirector))]
public class TimelineAnimationStarter : MonoBehaviour, IPausable
{
    #region VARIABLES
    /// <summary>
    ///     Play at the start of the component
    /// </summary>
    [SerializeField]
    [FormerlySerializedAs("m_PlayOnAwake")]
    private bool m_PlayOnStart;

    /// <summary>
    /// Seconds to wait before playing. Zero or less plays at once. The same delay is waited again
    /// before each loop restart.
    /// </summary>
    [SerializeField]
    private float m_PlayDelay;

    /// <summary>
    /// When set, reaching the end stops the timeline and then plays it again from its initial time.
    /// </summary>
    [SerializeField]
    private bool m_Loop;

    /// <summary>
    /// Director that controlls the timeline animation
    /// </summary>
    private PlayableDirector m_Director;

    /// <summary>
    /// Whether the animation started playing or not
    /// </summary>
    private bool m_IsPlaying;

    /// <summary>
    /// Whether the animation was paused or not
    /// </summary>
    private bool m_IsPaused;

    /// <summary>
    /// PausableComponent for pausing the animation on APPLICATION PAUSE
    /// </summary>
    private PausableComponent m_PausableComponent;

    /// <summary>
    /// Callback for when the animation is complete
    /// </summary>
    private Action m_OnDone;

    [HeaderAttribute("Timeline Events")]
    [SerializeField]
    /// <summary>
    /// Get the events  from child objects
    /// </summary>
    private bool m_GetChildEvents = true;

    /// <summary>
    /// Extra events added to the timeline
    /// </summary>
    [SerializeField]
    private List<TimelineBaseEvent> m_ExtraEvents = new List<TimelineBaseEvent>();

    [HeaderAttribute("Pause")]
    /// <summary>
    /// Whether to this timeline animation pauses on the PauseManager's pause event
    /// </summary>
    [SerializeField]
    private bool m_IsHandlingPauseManager = true;

    /// <summary>
    /// List of events in the timeline
    /// </summary>
    private List<TimelineBaseEvent> m_Events = new List<TimelineBaseEvent>();

    /// <summary>
    /// DelayCall id if there's a delay to the iniital animation play
    /// </summary>
    private int m_DelayCallId = -1;
    #endregion

    #region PROPERTIES
    /// <summary>
    /// Returns true if the animation is playing
    /// </summary>
    public bool IsPlaying
    {
        get
        {
            return m_IsPlaying;
        }
    }

    /// <summary>
    /// Returns the current time of the director
    /// </summary>
    public float DirectorCurrentTime
    {
        get
        {
            return (float) m_Director.time;
        }
    }

    /// <summary>
    /// Returns the duration of the director
    /// </summary>
    public float DirectorDuration
    {
        get
        {
            return (float)m_Director.duration;
        }
    }
    #endregion

    #region INITIALIZATION
    /// <summary>
    /// Awake
    /// </summary>
    private void Awake()
    {
        Initialize();
    }

    /// <summary>
    /// Start
    /// </summary>
    private void Start()
    {
        // Created in Start rather than Awake. OnDestroy checks it for null because Start may never
        // have run.
        m_PausableComponent = new PausableComponent(this);

        if (m_PlayOnStart)
        {
            CheckForDelay();
        }
    }
    #endregion

    #region UPDATE
    /// <summary>
    /// Update
    /// </summary>
    private void Update()
    {
        // While paused, either globally (only when handling the PauseManager) or through Pause(),
        // nothing is dispatched and the end is not detected.
        if ((m_IsHandlingPauseManager && PauseManager.Instance.IsPaused) || !m_IsPlaying || m_IsPaused)
        {
            return;
        }

        // Events only receive times within the timeline's length.
        if (m_Director.time <= m_Director.duration)
        {
            for (int i = 0; i < m_Events.Count; i++)
            {
                // As in PrewarmEvents, null entries from m_ExtraEvents or SetEvents are skipped.
                if (m_Events[i] != null)
                {
                    m_Events[i].OnTimelineUpdated((float) m_Director.time);
                }
            }
        }
        
        // Both checks are inclusive, so a time exactly equal to the duration updates the events
        // and ends the play in the same frame.
        if (m_Director.time >= m_Director.duration)
        {
            // Stop clears and then calls the done callback, so with looping it fires only at the
            // end of the first cycle.
            Stop();

            if (m_Loop)
            {
                if (m_PlayDelay > 0)
                {
                    // The id is kept so Stop, ForceStop or OnDestroy can cancel the pending
                    // restart.
                    m_DelayCallId = DelayCall.BySeconds(m_PlayDelay, InternalPlayWithPrewarm);
                }
                else
                {
                    InternalPlayWithPrewarm();
                }
            }
        }
    }
    #endregion

    #region UNITY EVENTS
    /// <summary>
    /// OnDestroy
    /// </summary>
    private void OnDestroy()
    {
        // Cancels any pending delayed play so it cannot fire after this object is gone.
        CancelDelayCall();

        // Unregistering is skipped when the PauseManager no longer exists, or when Start never ran
        // and nothing was registered.
        if (!PauseManager.IsInstanceNull && m_PausableComponent != null)
        {
            m_PausableComponent.Unregister();
        }
    }
    #endregion

    #region OPERATIONS
    /// <summary>
    /// Reinitilize the events to their original state
    /// </summary>
    public void PrewarmEvents(bool evaluateDirector = false)
    {
        // Initialize first so the director and events exist even if this is called before Awake,
        // for example while the object is inactive.
        Initialize();

        if (evaluateDirector)
        {
            // Shows the first frame and holds it there, so nothing is seen in a stale pose during
            // a play delay.
            m_Director.time = m_Director.initialTime;
            m_Director.Evaluate();
            m_Director.Pause();
        }

        for (int i = 0; i < m_Events.Count; i++)
        {
            // Entries can come from m_ExtraEvents or SetEvents, so null entries are skipped here.
            if (m_Events[i] != null)
            {
                m_Events[i].OnTimelineStarted();
            }
        }
    }

    /// <summary>
    /// Places the director at the given time, then resets events through the parameterless
    /// overload, which leaves the director where it is.
    /// </summary>
    public void PrewarmEvents(float initialTime)
    {
        Initialize();

        m_Director.time = initialTime;
        m_Director.Evaluate();
        m_Director.Pause();
        PrewarmEvents();
    }


    /// <summary>
    /// Animate all events to their final state
    /// </summary>
    public void PostWarm()
    {
        if (m_Director == null)
        {
            return;
        }

        // Evaluating at the full duration applies every track's last frame. Stop afterwards does
        // not touch m_IsPlaying or the done callback.
        m_Director.time = m_Director.duration;
        m_Director.Evaluate();

        m_Director.Stop();
    }

    /// <summary>
    /// Set the events list
    /// Useful when the events are added later on
    /// </summary>
    /// <param name="events"></param>
    public void SetEvents(List<TimelineBaseEvent> events)
    {
        // The given list is kept by reference. If Initialize has not run yet, it will append child
        // and extra events to this list and sort it.
        m_Events = events;
    }

    /// <summary>
    /// Play the director to the start of the timeline
    /// With an optional callback for when it is finished
    /// </summary>
    /// <param name="onDone"></param>
    public void Play(Action onDone = null)
    {
        // A new callback replaces any earlier one without calling it.
        Initialize();
        m_OnDone = onDone;
        CheckForDelay();

    }
    /// <summary>
    /// Stops the animation
    /// </summary>
    public void Stop()
    {
        // Acts only while playing, so the done callback fires at most once per play.
        if (!m_IsPlaying || m_Director == null)
        {
            return;
        }

        CancelDelayCall();

        // In Hold mode the director stays on its last frame and the events keep their state. Other
        // modes rewind, and the events are reset.
        if (m_Director.extrapolationMode != DirectorWrapMode.Hold)
        {
            m_Director.Stop();

            PrewarmEvents();
        }
       
        m_IsPlaying = false;

        if (m_OnDone != null)
        {
            // Cleared before the call so a later Stop or loop does not call it again, and a play it
            // starts keeps its own callback.
            Action onDone = m_OnDone;
            m_OnDone = null;
            onDone();
        }
    }

    /// <summary>
    /// Force the animation to stop and restore back to the original settings
    /// </summary>
    public void ForceStop()
    {
        // Unlike Stop, this skips the done callback and the event reset, and it stops the director
        // whatever its wrap mode.
        if (m_Director == null)
        {
            return;
        }

        CancelDelayCall();

        m_Director.Stop();
        m_IsPlaying = false;
    }

    /// <summary>
    /// Pauses the animation
    /// </summary>
    public void Pause()
    {
        if (m_Director == null)
        {
            return;
        }

        // Set even when not playing, so a later play stays idle in Update until Resume.
        m_IsPaused = true;

        if (m_IsPlaying)
        {
            m_Director.Pause();
        }
    }

    /// <summary>
    /// Resumes the animation
    /// </summary>
    public void Resume(float resumeTime = -1f)
    {
        if (m_Director == null)
        {
            return;
        }

        // The default of -1 keeps the current time whenever initialTime is zero or more.
        if (resumeTime >= m_Director.initialTime)
        {
            m_Director.time = resumeTime;
        }

		// During a global pause the director stays paused. Clearing m_IsPaused below lets OnResume
		// resume it later, but only when this component handles the PauseManager.
		if (!PauseManager.Instance.IsPaused)
        {
            m_Director.Resume();
        }

        m_IsPaused = false;
        // Marks the animation as playing even if it never started, so Update begins dispatching
        // events.
        m_IsPlaying = true;
    }

    /// <summary>
    /// Add an event to the list
    /// </summary>
    /// <param name="newEvent"></param>
    public void AddEvent(TimelineBaseEvent newEvent)
    {
        // Events added here come after the one-time sort in Initialize, so they are not re-sorted.
        if (newEvent != null)
        {
            m_Events.Add(newEvent);
        }
    }
    #endregion

    #region PRIVATE METHODS
    /// <summary>
    /// Init the component
    /// </summary>
    private void Initialize()
    {
		//If the director is null the start hasn't ran yet
        if (m_Director == null)
        {
			//this is fine we can init our vars so we can play before the start if neccessary
            m_Director = GetComponent<PlayableDirector>();

            //Get events from child objects (BIG OPEARTION)
            if (m_GetChildEvents)
            {
                // Includes inactive children. This block runs only once, because m_Director is set
                // just above, so events are never collected twice.
                m_Events.AddRange(GetComponentsInChildren<TimelineBaseEvent>(true));
            }

            //Add extra events if some are assigned
            m_Events.AddRange(m_ExtraEvents);
            
            //Sort events for proper triggers
            m_Events.Sort();
        }
    }

    /// <summary>
    /// Checks if there's a delay to the play and makes sure the animations is on the 
    /// first frame before playing
    /// </summary>
    private void CheckForDelay()
    {
        // With a delay, the first frame is prepared now, and InternalPlay runs later without a
        // second prewarm.
        if (m_PlayDelay > 0)
        {
            PrewarmEvents(true);
            // A delayed play still pending is cancelled, so only the latest one is tracked.
            CancelDelayCall();
            m_DelayCallId = DelayCall.BySeconds(m_PlayDelay, InternalPlay);
        }
        else
        {
            InternalPlayWithPrewarm();
        }
    }

    /// <summary>
    /// Play the timeline animation
    /// </summary>
    private void InternalPlay()
    {
        // Cleared so CancelDelayCall no longer targets this call once it has run.
        m_DelayCallId = -1;

        m_IsPlaying = true;

        // Every play starts from the director's initial time, never from where it was left.
        m_Director.time = m_Director.initialTime;
        m_Director.Play();
    }
    /// <summary>
    /// Exposed in the component's context menu in the editor.
    /// </summary>
    [ContextMenu("Play")]
    private void InternalPlayWithPrewarm()
    {
        PrewarmEvents();
        InternalPlay();
    }

	/// <summary>
	/// Cancel a delayed call if found
	/// </summary>
	private void CancelDelayCall()
	{
		// An id of -1 means no delayed call is pending.
		if (m_DelayCallId >= 0)
		{
			DelayCall.CancelWithID(m_DelayCallId);
		}
	}
    #endregion

    #region PAUSABLE
    /// <summary>
    /// OnPause
    /// When pausing the game (ALT TAB)
    /// </summary>
    public void OnPause()
    {
        // Only the director is paused here. m_IsPaused is left alone so OnResume can tell an
        // application pause from a manual Pause.
        if (m_IsHandlingPauseManager && m_IsPlaying)
        {
            m_Director.Pause();
        }
    }

    /// <summary>
    /// OnResume
    /// When resuming the game (ALT TAB)
    /// </summary>
    public void OnResume()
    {
        // An animation paused through Pause() stays paused when the application resumes.
        if (m_IsHandlingPauseManager && m_IsPlaying && !m_IsPaused)
        {
            m_Director.Resume();
        }
    }
    #endregion
}
