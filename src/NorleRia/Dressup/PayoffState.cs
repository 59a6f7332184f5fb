using System;
using NorleRia.Flow;
using UnityEngine;

namespace NorleRia.Dressup
{
    /// <summary>
    /// The dress-up's payoff once the request is completed: it lasts a while, then the view's
    /// closing goes on.
    /// </summary>
    public class PayoffState : FlowState
    {
        #region Fields

        [SerializeField]
        private float m_PayoffTime = 1.5f;

        private float m_Time;

        private Action m_OnDone;

        #endregion

        #region Public methods

        /// <summary>
        /// Starts the payoff; onDone is called at its end.
        /// </summary>
        public void InitializePayoffState(Action onDone)
        {
            m_OnDone = onDone;
            m_Time = 0f;
        }

        #endregion

        #region State overrides

        public override void AssignContext(Context context)
        {
            base.AssignContext(context);
            StateId = eDressupStateId.PAYOFF_STATE;
        }

        public override void UpdateState()
        {
            base.UpdateState();
            m_Time += Time.deltaTime;
            if (m_Time >= m_PayoffTime && m_OnDone != null)
            {
                m_IsDone = true;
                Action onDone = m_OnDone;
                m_OnDone = null;
                onDone();
            }
        }

        #endregion
    }
}
