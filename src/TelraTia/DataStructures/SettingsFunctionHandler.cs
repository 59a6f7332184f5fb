using System;

namespace TelraTia.DataStructures
{
    /// <summary>
    /// Holds the actions that a settings entry runs, and triggers flow actions for it.
    /// </summary>
    public class SettingsFunctionHandler
    {
        #region Fields

        private readonly Action[] m_Actions;

        #endregion

        #region Constructors

        public SettingsFunctionHandler(params Action[] actions)
        {
            m_Actions = actions ?? new Action[0];
        }

        #endregion

        #region Protected methods

        /// <summary>
        /// Runs every action, in order.
        /// </summary>
        protected void InvokeActions()
        {
            foreach (Action action in m_Actions)
            {
                if (action != null)
                {
                    action();
                }
            }
        }

        protected static void TriggerFlowAction(string actionKey)
        {
            SingletonComponent<FlowManager>.Instance.TriggerAction(actionKey);
        }

        #endregion
    }
}
