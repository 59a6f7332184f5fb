/*
 * Cancels all active touches, then asks the flow manager to open the debug menu.
 */
using UnityEngine;

namespace NorleRia.DebugMenu
{
    public class DebugMenuButton : MonoBehaviour 
    {
        public void GoToDebugMenu()
        {
            TouchManager.Instance.CancelAllTouches();
            FlowManager.Instance.TriggerAction("GO_TO_DEBUG_MENU");
        }
    }
}
