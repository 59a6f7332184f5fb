/*
 * Turns a View's state changes into telemetry hooks. The constructor registers this tracker as an
 * observer of the view, and OnNotify maps the view's current State to a virtual method for
 * subclasses to override. m_DidLoseFocus separates an OPENED that follows FOCUS_LOSING from a
 * first open, so the base OnViewOpened, which sets m_StartTime, runs only on a first open. On
 * CLOSING, the event is sent and Clean then unregisters and drops the view, so a tracker serves
 * one open-close cycle.
 */
using System;
using System.Collections.Generic;

namespace NorleRia.BI
{
    public class SceneTelemetry : TelemetryTracker, IObserver
    {
        private View m_ViewSubject;

        /// <summary>
        /// Set on FOCUS_LOSING and cleared by the next OPENED, which then goes to OnFocusGain
        /// instead of OnViewOpened.
        /// </summary>
        private bool m_DidLoseFocus;

        public SceneTelemetry(View view)
        {
            m_ViewSubject = view;
            m_ViewSubject.RegisterObserver(this);
        }

        public override void Clean()
        {
            base.Clean();
            m_ViewSubject.UnregisterObserver(this);
            m_ViewSubject = null;
        }

        public void OnNotify(ISubject subject, object args)
        {
            // This is a reference comparison, so notifications from any other subject are ignored.
            // After Clean the field is null and nothing matches.
            if (m_ViewSubject == subject)
            {
                switch (m_ViewSubject.State)
                {
                    case View.eStateId.LOADED:
                        // args is cast directly: a non-null args of another type throws
                        // InvalidCastException, and null passes through as null.
                        OnViewLoaded((Dictionary<string, object>)args);
                        break;
                    case View.eStateId.OPENED:
                        if (m_DidLoseFocus)
                        {
                            OnFocusGain();
                            m_DidLoseFocus = false;
                        }
                        else
                        {
                            OnViewOpened();
                        }
                        break;
                    case View.eStateId.FOCUS_LOSING:
                        LoseFocus((Dictionary<string, object>)args);
                        m_DidLoseFocus = true;
                        break;
                    case View.eStateId.CLOSING:
                        CloseView((Dictionary<string, object>)args);
                        break;
                }
            }
        }

        protected virtual void OnViewLoaded(Dictionary<string, object> parameters)
        {
        }

        protected virtual void OnViewOpened()
        {
            m_StartTime = DateTime.UtcNow;
        }

        protected virtual void LoseFocus(Dictionary<string, object> parameters)
        {
        }

        protected virtual void OnFocusGain()
        {
        }

        protected virtual void CloseView(Dictionary<string, object> parameters)
        {
            // SendEvent runs before Clean, while the view is still registered.
            SendEvent();
            Clean();
        }

        protected virtual void SendEvent()
        {
        }
    }
}
