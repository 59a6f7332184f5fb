/*
 * Stores the MoreApps button's current status and notifies a listener callback whenever it is set.
 */
using System;

namespace TelraTia.MoreApps
{
    public class MoreAppsService
    {
        public enum eMoreAppsButtonStatus
        {
            UNKOWN,
            DISPLAYED,
            HIDDEN,
            WILL_DISPLAY,
            SLIDING_OUT,
            SLIDING_IN,
            ACTIVE,
            IN_ACTIVE,
            INTERNAL_ERROR,
            NO_APP_ICONS_FOUND,
            SWITCH_ICON
        }

        /// <summary>
        /// Starts as UNKOWN, the enum's first value, until SetMoreAppsStatus is called.
        /// </summary>
        private eMoreAppsButtonStatus m_CurrentStatus;
        public eMoreAppsButtonStatus CurrentStatus { get { return m_CurrentStatus; } }

        /// <summary>
        /// The empty default lets SetMoreAppsStatus invoke this without a null check; assigning
        /// null would make that call throw.
        /// </summary>
        public Action<eMoreAppsButtonStatus> onMoreAppStatusChanged
            = (eMoreAppsButtonStatus status) => { };

        public void SetMoreAppsStatus(eMoreAppsButtonStatus status)
        {
            // Stored before notifying, so listeners reading CurrentStatus see the new value.
            m_CurrentStatus = status;
            onMoreAppStatusChanged(status);
        }
    }
}
