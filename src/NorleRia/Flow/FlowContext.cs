using System.Collections.Generic;
using UnityEngine;

namespace NorleRia.Flow
{
    /// <summary>
    /// A context joined to the lifecycle of the view it sits on (this object or a parent): the
    /// view's load initializes it, its opening starts the flow at StartStateId, focus gained and
    /// closing are passed on, and the end of its closing ends the flow.
    /// </summary>
    public abstract class FlowContext : Context, IObserver
    {
        #region Fields

        private View m_View;

        private bool m_IsFlowStarted;

        #endregion

        #region Properties

        /// <summary>
        /// The state the flow starts at.
        /// </summary>
        protected abstract string StartStateId { get; }

        #endregion

        #region Unity methods

        protected override void Awake()
        {
            base.Awake();
            m_View = GetComponentInParent<View>();
            if (m_View != null)
            {
                m_View.RegisterObserver(this);
            }
        }

        protected virtual void OnDestroy()
        {
            if (m_View != null)
            {
                m_View.UnregisterObserver(this);
            }
        }

        #endregion

        #region IObserver

        public void OnNotify(ISubject subject, object args)
        {
            Dictionary<string, object> parameters = args as Dictionary<string, object>;
            switch (m_View.State)
            {
                case View.eStateId.LOADED:
                    Initialize(parameters);
                    break;
                case View.eStateId.OPENED:
                    // OPENED also follows a focus gain; the flow starts once.
                    if (!m_IsFlowStarted)
                    {
                        StartFlow();
                    }
                    break;
                case View.eStateId.FOCUS_GAINING:
                    GainFocus(parameters);
                    break;
                case View.eStateId.CLOSING:
                    CloseView(parameters);
                    break;
                case View.eStateId.CLOSED:
                    OnViewClosed();
                    break;
            }
        }

        #endregion

        #region Flow calls

        /// <summary>
        /// The view is loaded, with the parameters of the action that loads it.
        /// </summary>
        public virtual void Initialize(Dictionary<string, object> parameters)
        {
        }

        /// <summary>
        /// The view is open: the flow begins at StartStateId.
        /// </summary>
        public virtual void StartFlow()
        {
            m_IsFlowStarted = true;
            SetCurrentState(StartStateId);
        }

        /// <summary>
        /// The view gains the focus back.
        /// </summary>
        public virtual void GainFocus(Dictionary<string, object> parameters)
        {
        }

        /// <summary>
        /// The view starts closing.
        /// </summary>
        public virtual void CloseView(Dictionary<string, object> parameters)
        {
        }

        /// <summary>
        /// The view is closed: the flow ends.
        /// </summary>
        public virtual void OnViewClosed()
        {
            SetCurrentState(null);
            m_IsFlowStarted = false;
        }

        #endregion
    }
}
