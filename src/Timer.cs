using UnityEngine;

/// <summary>
/// A countdown ticked by its owner's Update. While started it calls m_OnUpdate every tick and
/// m_OnDone once its time is up; Ratio runs from 0 at the start to 1 at the end.
/// </summary>
public class Timer
{
    #region Definitions

    public delegate void OnUpdate();

    public delegate void OnDone();

    #endregion

    #region Fields

    public OnUpdate m_OnUpdate;

    public OnDone m_OnDone;

    private float m_StartTime;

    private float m_ElapsedTime;

    private bool m_IsStarted;

    #endregion

    #region Constructors

    public Timer()
    {
    }

    /// <summary>
    /// A timer of that length; started at once when autoStart is set.
    /// </summary>
    public Timer(float startTime, bool autoStart)
    {
        m_StartTime = startTime;
        if (autoStart)
        {
            Start();
        }
    }

    #endregion

    #region Properties

    /// <summary>
    /// The other name of m_OnDone.
    /// </summary>
    public OnDone m_OnTimerDone
    {
        get { return m_OnDone; }
        set { m_OnDone = value; }
    }

    /// <summary>
    /// The length of the timer in seconds.
    /// </summary>
    public float StartTime
    {
        get { return m_StartTime; }
        set { m_StartTime = value; }
    }

    public bool IsStarted
    {
        get { return m_IsStarted; }
    }

    /// <summary>
    /// When set, the timer stands still while the game is paused.
    /// </summary>
    public bool IsHandlingPauseManager { get; set; }

    /// <summary>
    /// The part of the time gone, from 0 to 1; 1 for a timer of no length.
    /// </summary>
    public float Ratio
    {
        get { return m_StartTime > 0f ? Mathf.Clamp01(m_ElapsedTime / m_StartTime) : 1f; }
    }

    #endregion

    #region Public methods

    public void Start()
    {
        m_ElapsedTime = 0f;
        m_IsStarted = true;
    }

    public void Start(float startTime)
    {
        m_StartTime = startTime;
        Start();
    }

    public void Stop()
    {
        m_IsStarted = false;
    }

    /// <summary>
    /// Stops the timer and puts it back at its start.
    /// </summary>
    public void Reset()
    {
        Stop();
        m_ElapsedTime = 0f;
    }

    /// <summary>
    /// Advances a started timer by the frame's time; at the end it stops, then calls m_OnDone.
    /// </summary>
    public void Update()
    {
        if (!m_IsStarted || (IsHandlingPauseManager && PauseManager.Instance.IsPaused))
        {
            return;
        }
        m_ElapsedTime += Time.deltaTime;
        if (m_OnUpdate != null)
        {
            m_OnUpdate();
        }
        if (m_ElapsedTime >= m_StartTime)
        {
            m_IsStarted = false;
            if (m_OnDone != null)
            {
                m_OnDone();
            }
        }
    }

    #endregion
}
