using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.SceneManagement;

namespace TelraTia.Initialization
{
    public static class AppFlow
    {
        /// <summary>
        /// Launch main menu flow from the current scene.
        /// </summary>
        public static void Launch() {
            var scene = SceneManager.GetActiveScene();
            // Does nothing when no FlowManager instance exists, so calling this before that
            // singleton is set up has no effect.
            if (!SingletonComponent<FlowManager>.IsInstanceNull) {
                SingletonComponent<FlowManager>.Instance.LaunchFromScene(scene, true);
            }
        }
    }
}
