using UnityEngine;

namespace NorleRia.Utilities
{
    /// <summary>
    /// Plays a hint timeline once the player has left something waiting for m_InactivityTime
    /// seconds, and again after each further wait, from StartInactivityTimer until disabled.
    /// </summary>
    public class InactivityHintTimelineController : MonoBehaviour
    {
        #region Fields

        [SerializeField]
        private float m_InactivityTime = 3f;

        [SerializeField]
        private TimelineAnimationStarter m_HintAnimation;

        private Timer m_Timer = new Timer();

        #endregion

        #region Unity methods

        private void Awake()
        {
            m_Timer.m_OnDone = OnInactive;
        }

        private void Update()
        {
            m_Timer.Update();
        }

        private void OnDisable()
        {
            m_Timer.Stop();
        }

        #endregion

        #region Public methods

        public void StartInactivityTimer()
        {
            m_Timer.Start(m_InactivityTime);
        }

        #endregion

        #region Private methods

        /// <summary>
        /// The hint plays, then the wait starts again.
        /// </summary>
        private void OnInactive()
        {
            m_HintAnimation.Play(StartInactivityTimer);
        }

        #endregion
    }
}
