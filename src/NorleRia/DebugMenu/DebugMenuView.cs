/*
 * Debug view that pauses the game while it is open and restores the earlier pause state when it
 * closes. On load it initializes each sub-menu and refreshes two button labels. Its handlers cycle
 * a store lock state kept in StoreUtilities, toggle the FTUX-disabled flag in RequestData, reset
 * saved game data, or close the view. Closing can happen plainly or with the top bar's back action
 * passed along.
 */
using TelraTia.Extensions;
using NorleRia.Purchasing;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace NorleRia.DebugMenu
{
    public class DebugMenuView : View
    {
        [Header("SubMenus")]
        [SerializeField]
        private List<DebugSubMenu> m_SubMenus;

        [Header("Store Button")]
        [SerializeField]
        private Text m_StoreButtonText;

        [Header("FTUX Button")]
        [SerializeField]
        private Text m_FTUXButtonText;

        /// <summary>
        /// Records whether the game was already paused when the view opened, so closing does not
        /// resume a pause that was set before it.
        /// </summary>
        private bool m_WasPaused;

        public override void OnViewLoaded(Dictionary<string, object> parameters)
        {
            base.OnViewLoaded(parameters);

            m_WasPaused = PauseManager.Instance.IsPaused;
            PauseManager.Instance.Pause();

            for (int i = 0; i < m_SubMenus.Count; i++)
            {
                m_SubMenus[i].Initialize();
            }

            UpdateStoreButtonText();
            UpdateFTUXButtonText();
        }

        protected override void OnViewClosed()
        {
            base.OnViewClosed();

            if (!m_WasPaused)
            {
                PauseManager.Instance.Resume();
            }
        }

        public void Exit()
        {
            FlowManager.Instance.TriggerAction("CLOSE");
        }

        public void OnStoreButtonFired()
        {
            // Steps to the next lock state by enum position and wraps after the last one; with
            // three states, index 2 becomes (2+1)%3 = 0. The cast relies on the enum values
            // running 0..n-1.
            int numberOfLockStates = System.Enum.GetValues(typeof(StoreUtilities.eLockState)).Length;
            int nextLockState = (int)StoreUtilities.Debug_LockState + 1;
            StoreUtilities.Debug_LockState = (StoreUtilities.eLockState)(nextLockState % numberOfLockStates);
            UpdateStoreButtonText();
        }

        public void OnFTUXButtonFired()
        {
            NorleRia.Dressup.Requests.RequestData.IsFTUXDisabled = !NorleRia.Dressup.Requests.RequestData.IsFTUXDisabled;
            UpdateFTUXButtonText();
        }

        public void ResetGame()
        {
            SaveUtilities.GameReset();
        }

        public void GoBack()
        {
            string backAction = TopBarManager.Instance.BackAction;
            // Closes only when the top bar has a back action; that action goes with CLOSE under
            // the DEBUG_BACK_ACTION key.
            if (!string.IsNullOrEmpty(backAction))
            {
                var actionParameters = new Dictionary<string, object>();
                actionParameters.Add("DEBUG_BACK_ACTION", backAction);
                FlowManager.Instance.TriggerAction("CLOSE", actionParameters);
            }
        }

        private void UpdateStoreButtonText()
        {
            // A label whose Text reference is unassigned is skipped.
            if (m_StoreButtonText != null)
            {
                m_StoreButtonText.text = "Store State:\n" + StoreUtilities.Debug_LockState.ToString().EnumToAssetName();
            }
        }

        private void UpdateFTUXButtonText()
        {
            if (m_FTUXButtonText != null)
            {
                m_FTUXButtonText.text = "FTUXes are\n" + (NorleRia.Dressup.Requests.RequestData.IsFTUXDisabled ? "DISABLED" : "ENABLED");
            }
        }
    }
}
