using System.Collections.Generic;
using UnityEngine;

namespace NorleRia.FamePayoff
{
    /// <summary>
    /// Base state of a fame payoff context: its id is set in the scene, the context initializes it
    /// with the payoff's parameters and may skip it.
    /// </summary>
    public class FamePayoffState : State
    {
        #region Fields

        [TypeSafeEnum(typeof(eFamePayoffStateId))]
        public string m_FamePayoffStateId;

        /// <summary>
        /// The payoff context this state belongs to.
        /// </summary>
        protected FamePayoffContext m_FamePayoffContext;

        #endregion

        #region State overrides

        public override void AssignContext(Context context)
        {
            base.AssignContext(context);
            m_FamePayoffContext = (FamePayoffContext)context;
            StateId = m_FamePayoffStateId;
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Reads what the state needs from the payoff's parameters, before the context starts.
        /// </summary>
        public virtual void Initialize(Dictionary<string, object> parameters)
        {
        }

        /// <summary>
        /// Brings the state to its end at once when the payoff is skipped.
        /// </summary>
        public virtual void SkipState()
        {
        }

        #endregion
    }
}
