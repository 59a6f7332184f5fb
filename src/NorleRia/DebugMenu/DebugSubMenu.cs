/*
 * Base for debug sub-menus, whose Initialize and DebugTag subclasses may override.
 */
using UnityEngine;

namespace NorleRia.DebugMenu
{
    public class DebugSubMenu : MonoBehaviour
    {
        protected virtual string DebugTag { get { return "DEBUG_MENU"; } }

        public virtual void Initialize() { }
    }
}
