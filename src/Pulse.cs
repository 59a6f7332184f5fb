/*
 * Scales its object back and forth between m_MinScale and m_MaxScale along a sine wave, with
 * optional counted runs separated by waits. IsEnabled is the switch: on restarts the phase and
 * enables the component. Off makes Update ease the scale back to the one captured in Awake, then
 * disable the component. CountedPulse ends after a number of cycles and fires a callback; with a
 * delay set, it waits on m_TimeBetweenCycles and then runs again. Global pause and IsPaused both
 * freeze it.
 */
using UnityEngine;

public class Pulse : MonoBehaviour 
{

	#region protected:

	[SerializeField]
	protected Vector3		m_MinScale = new Vector3(.9f,.9f,1);

	[SerializeField]
	protected Vector3		m_MaxScale = new Vector3(1.2f,1.2f,1);

	[SerializeField]
	protected float			m_Speed = 1;

	[SerializeField]
	protected bool			m_PlayOnAwake;

	[Header("Counted Pulses on Awake values")]
	[SerializeField]
	protected float 		m_TimeBetweenPulseCycles;

	/// <summary>
	/// A float, so fractional cycle counts are allowed; the threshold in UpdatePulse uses it.
	/// </summary>
	[SerializeField]
	protected float 		m_NumCycles;

	protected Vector3		m_OriginalScale = Vector3.zero;

	protected float			m_Timer;

	protected bool			m_IsEnabled;


	protected bool			m_IsPaused;
	public bool IsPaused
	{
		set{ m_IsPaused = value; }
		get{ return m_IsPaused; }
	}

	protected bool			m_IsResetting;
	#endregion

	#region private:

	[Header("Enable")]
	[SerializeField]
	private bool 			m_HandleOnEnable;

	[Header("Pause")]
	[SerializeField]
	private bool 			m_HandlePauseManager = true;

	System.Action			m_OnCyclesComplete;

	bool					m_IsCycling;

	float					m_CyclesStartTime;

	Timer 					m_TimeBetweenCycles = new Timer( 0f, false );
	#endregion
	#region ACTIONS

	System.Action<float>	m_OnUpdate;
	public event System.Action<float> OnUpdate 
	{
		add { m_OnUpdate += value; }
		remove { m_OnUpdate -= value; }
	}
    #endregion


    public virtual bool IsEnabled
	{
		set {
			m_Timer = 0;
			m_IsEnabled = value;
			m_IsResetting = !m_IsEnabled;
			if (m_IsEnabled)
            {
				enabled = true;
                // Applies one step at once, so the scale changes in the same frame.
                UpdatePulse();
			}
		}
		get {return m_IsEnabled;}
	}

	public float Speed
	{
		get{ return m_Speed;}
		set { m_Speed = value; }
	}

	#region Initialization:

	protected virtual void Awake()
	{	
		m_OriginalScale = transform.localScale;
		IsEnabled = m_PlayOnAwake;
		m_IsResetting = false;

		m_TimeBetweenCycles.m_OnDone = OnTimeBetweenCyclesComplete;

		// A positive delay set in the inspector starts a repeating counted run from Awake, with no
		// callback.
		if (m_TimeBetweenPulseCycles > 0)
        {
			CountedPulse( m_NumCycles, null, m_TimeBetweenPulseCycles );
		}
	}
		
	#endregion

	private void OnEnable()
	{
		if (m_HandleOnEnable)
        {
			IsEnabled = true;
		}
	}

	private void OnDisable()
	{
		if (m_HandleOnEnable)
        {
			IsEnabled = false;
			// Update does not run while disabled, so the scale is snapped back here instead of
			// eased.
			transform.localScale = m_OriginalScale;
		}
	}

	#region Update:

	protected virtual void Update()
	{
		// Global pause halts everything, the between-cycles timer included, unless
		// m_HandlePauseManager is off.
		if (PauseManager.Instance.IsPaused && m_HandlePauseManager)
			return;
		
		if(!m_IsPaused)
        {
			if (m_IsEnabled)
            {
				UpdatePulse();
			}
            else if (m_IsResetting)
            {
				// Eases toward the original scale at m_Speed/5 units per second; with speed 1 that
				// is 0.2 units per second.
				transform.localScale = Vector3.MoveTowards(transform.localScale, m_OriginalScale, Time.deltaTime * m_Speed/5f);	

				if( transform.localScale == m_OriginalScale)
                {
					m_IsResetting = false;
					// Stays enabled while a between-cycles wait is pending, so the timer below
					// keeps ticking.
					if( !m_TimeBetweenCycles.IsStarted )
                    {
						enabled = false;
					}
				}
			}
            else
            {
				// The delay counts down only after the scale has finished easing back.
				m_TimeBetweenCycles.Update();
			}
		}
	}

	#endregion

	#region Public Methods
	public void CountedPulse( float cycles, System.Action onComplete, float delayBetweenCycles = 0f, bool interuptPulse = true)
	{
		// With interuptPulse true, a call during a counted run is ignored. Passing false always
		// restarts the run.
		if( !interuptPulse || !m_IsCycling)
        {
			m_NumCycles = cycles;
			// IsEnabled below restarts m_Timer at 0, so the cycles count from there.
			m_CyclesStartTime = 0;

			m_TimeBetweenCycles.StartTime = delayBetweenCycles;
			m_OnCyclesComplete = onComplete;

			m_IsCycling = true;
			IsEnabled = true;
		}
	}

	public void Reset()
	{
		m_Timer = 0;
	}

	public void Play()
	{
		IsEnabled = true;
	}

	public void Play(float sinPosition)
	{
		m_Timer = sinPosition;
		// Bypasses the IsEnabled setter, so the given phase is kept and the component's enabled
		// flag is left as it is.
		m_IsEnabled = true;
	}

	public void Stop()
	{
		IsEnabled = false;
		m_TimeBetweenCycles.Stop();
	}

	public void StopImmediate()
	{
		// Unlike Stop, skips the eased return and snaps straight to the original scale.
		IsEnabled = false;
		m_IsResetting = false;
		m_TimeBetweenCycles.Stop();
		transform.localScale = m_OriginalScale;
	}

	public void SetRatio(float ratio)
	{
		// Cosine maps ratio to scale: 0 and 1 give m_MinScale, and 0.5 gives m_MaxScale.
		var percent = (Mathf.Cos(ratio* Mathf.PI* 2) +1)/2;
		transform.localScale = Vector3.Lerp(m_MaxScale, m_MinScale, percent);
	}

	public Vector3 MinScale
	{
		set{m_MinScale = value;}
	}

	#endregion

	#region Protected Methods

	protected virtual void UpdatePulse()
	{
		// The timer is a phase in radians, so at speed 1 one full pulse takes 2π, about 6.28
		// seconds.
		m_Timer += Time.deltaTime *m_Speed;
		//Convert y from a -1 -> 1 range to a 0 -> 1 range
		float ratio = (Mathf.Sin(m_Timer)+1) /2;

		transform.localScale = Vector3.Lerp(m_MinScale, m_MaxScale, ratio);

		if(m_OnUpdate != null)
        {                  
			m_OnUpdate(ratio);
		}

		// The threshold is floor(2π × cycles); for 2 cycles that is floor(12.57) = 12, so the run
		// ends once the phase reaches 12.
		if( m_IsCycling && m_Timer - m_CyclesStartTime >= Mathf.Floor(Mathf.PI *2 * m_NumCycles ))//(2PI = 360 degrees)
        {
			m_IsCycling = false;
			if( m_TimeBetweenCycles.StartTime > 0)//Should we start cycling again
            {
				// Stop zeroes the phase and starts the ease back. The timer then holds off the
				// next run until the delay ends.
				Stop();
				m_TimeBetweenCycles.Start();

			}

			if(m_OnCyclesComplete != null)//cycles are done
            {
				// Cleared before firing, so the callback runs once per CountedPulse and a
				// CountedPulse it starts keeps its own callback.
				System.Action onCyclesComplete = m_OnCyclesComplete;
				m_OnCyclesComplete = null;
				onCyclesComplete();
			}
		}
	}

	#endregion

    #region Event Handlers

    private void OnTimeBetweenCyclesComplete()//Restart cycles
    {
		// Sets the fields directly, which keeps the zero phase left by Stop and the zero start
		// time, so the next run counts the same number of cycles.
		m_IsCycling = true;
		m_IsEnabled = true;
	}

	#endregion
}
