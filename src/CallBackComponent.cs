using System;
using NorleRia.Dressup.Progression.VFX;

/// <summary>
/// A step of a VFXController's effect that raises CallBack when the effect reaches it, so a state
/// can act at that point of the effect; the effect goes on once the step's time has passed.
/// </summary>
public class CallBackComponent : RequirementFXComponent
{
    #region Fields

    /// <summary>
    /// Raised when the step plays.
    /// </summary>
    public Action CallBack;

    private Action m_OnDone;

    #endregion

    #region Unity methods

    private void Update()
    {
        if (m_Timer != null)
        {
            m_Timer.Update();
        }
    }

    #endregion

    #region RequirementFXComponent overrides

    public override void Initialize()
    {
        if (m_Timer != null)
        {
            m_Timer.Stop();
        }
        m_Timer = new Timer(m_TotalTime, false);
        m_Timer.m_OnDone += OnTimerDone;
    }

    public override void Play(Action onDone)
    {
        Initialize();
        m_OnDone = onDone;
        m_Timer.Start();
        if (CallBack != null)
        {
            CallBack();
        }
    }

    public override void UpdateComponent()
    {
        // The timer runs from Update, as this step's own component.
    }

    #endregion

    #region Private methods

    private void OnTimerDone()
    {
        if (m_OnDone != null)
        {
            m_OnDone();
        }
    }

    #endregion
}
