using UnityEngine;
using UnityEngine.SceneManagement;

namespace TelraTia.Initialization
{
    /// <summary>
    /// Loads the initialization scene to boot any global systems.
    /// </summary>
    public static class InitializationSceneLoader
    {
        private static class PlayerPrefsKeys
        {
            public const string IS_ENABLED = "Initialization.SceneLoader.IsEnabled";
        }
        
        private const int INITIALIZATION_SCENE_BUILD_INDEX = 0;

        /// <summary>
        /// Determines whether the scene loader will attempt to load the
        /// initialization scene before entering the scene at start.
        /// </summary>
        public static bool IsEnabled
        {
            get {
                // A missing key counts as enabled, so the loader runs by default until false is
                // stored.
                return PlayerPrefs.GetInt(PlayerPrefsKeys.IS_ENABLED, 1) == 1;  
            }
            set {
                PlayerPrefs.SetInt(PlayerPrefsKeys.IS_ENABLED, value ? 1 : 0);
            }
        }

        /// <summary>
        /// This will execute prior to the first scene loaded on scene load.
        /// </summary>
        [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
        static void InitializeOnLoad() {
            if (IsEnabled) {
                // Runs before the first scene loads, adding scene 0 so global systems boot even
                // when play starts from another scene.
                LoadScene(INITIALIZATION_SCENE_BUILD_INDEX);
            }
        }

        /// <summary>
        /// Loads a scene when required.
        /// </summary> 
        /// <param name="buildIndex">The build index from the BuildSettings.</param>
        private static void LoadScene(int buildIndex, LoadSceneMode mode = LoadSceneMode.Additive) {
            // Skips loading when the active scene already has this index, so starting from scene 0
            // does not load it twice; the default additive mode keeps the starting scene loaded.
            if (SceneManager.GetActiveScene().buildIndex != buildIndex) {
                SceneManager.LoadScene(buildIndex, mode);
            }
        }
    }
}
