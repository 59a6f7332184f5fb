using System;

namespace NorleRia.BI
{
    /// <summary>
    /// Gathers what the player does on one screen or step and sends it as telemetry. It times the
    /// step from its creation or its last Reset; Clean releases what it listens to.
    /// </summary>
    public abstract class TelemetryTracker
    {
        #region Fields

        protected DateTime m_StartTime = DateTime.UtcNow;

        #endregion

        #region Public methods

        /// <summary>
        /// Starts the timing again.
        /// </summary>
        public virtual void Reset()
        {
            m_StartTime = DateTime.UtcNow;
        }

        /// <summary>
        /// Stops listening; the tracker sends nothing more.
        /// </summary>
        public virtual void Clean()
        {
        }

        #endregion

        #region Protected methods

        /// <summary>
        /// The whole seconds since the timing started.
        /// </summary>
        protected string GetDuration()
        {
            return ((int)(DateTime.UtcNow - m_StartTime).TotalSeconds).ToString();
        }

        #endregion
    }
}
