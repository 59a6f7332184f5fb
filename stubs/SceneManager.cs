// Stand-in for Unity's UnityEngine.SceneManagement (Scene, SceneManager, LoadSceneMode). Scene
// files do not exist: a loaded scene starts empty and holds what code puts into it.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single = 0,
        Additive = 1
    }

    public struct Scene : IEquatable<Scene>
    {
        private readonly int m_Handle;

        internal Scene(int handle)
        {
            m_Handle = handle;
        }

        private SceneManager.SceneData Data => SceneManager.GetData(m_Handle);

        public int handle => m_Handle;
        public string name => Data?.Name;
        public string path => Data?.Path;
        public int buildIndex => Data != null ? Data.BuildIndex : -1;
        public bool isLoaded => Data != null && Data.Loaded;
        public bool IsValid() => Data != null;

        /// The GameObjects of this scene that have no parent.
        public GameObject[] GetRootGameObjects()
        {
            int h = m_Handle;
            return GameObject.s_All.FindAll(go => !go.m_Destroyed && go.transform.parent == null && go.m_SceneHandle == h).ToArray();
        }

        public bool Equals(Scene other) => m_Handle == other.m_Handle;
        public override bool Equals(object other) => other is Scene && Equals((Scene)other);
        public override int GetHashCode() => m_Handle;
        public static bool operator ==(Scene a, Scene b) => a.m_Handle == b.m_Handle;
        public static bool operator !=(Scene a, Scene b) => a.m_Handle != b.m_Handle;
    }

    public static class SceneManager
    {
        internal sealed class SceneData
        {
            public int Handle;
            public string Name;
            public string Path;
            public int BuildIndex;
            public bool Loaded = true;
            public bool Placeholder;
        }

        // Loaded scenes in load order; the DontDestroyOnLoad scene is kept apart.
        private static readonly List<SceneData> s_Scenes = new List<SceneData>();
        private static SceneData s_DontDestroyOnLoad;
        private static SceneData s_Active;
        private static int s_NextHandle;
        internal static float s_LevelLoadTime;

        public static event Action<Scene, LoadSceneMode> sceneLoaded;
        public static event Action<Scene> sceneUnloaded;
        public static event Action<Scene, Scene> activeSceneChanged;

        public static int sceneCount => s_Scenes.Count;
        public static int sceneCountInBuildSettings => EngineLoop.BuildScenes.Count;

        internal static int DontDestroyOnLoadHandle => (s_DontDestroyOnLoad ?? (s_DontDestroyOnLoad = NewData("DontDestroyOnLoad", -1))).Handle;

        internal static SceneData GetData(int handle) =>
            s_DontDestroyOnLoad != null && s_DontDestroyOnLoad.Handle == handle ? s_DontDestroyOnLoad : s_Scenes.Find(d => d.Handle == handle);

        internal static void Reset()
        {
            s_Scenes.Clear();
            s_DontDestroyOnLoad = null;
            s_Active = null;
            s_LevelLoadTime = 0f;
        }

        private static SceneData NewData(string name, int buildIndex) =>
            new SceneData { Handle = ++s_NextHandle, Name = name, BuildIndex = buildIndex, Path = "Assets/Scenes/" + name + ".unity" };

        // The scene new root GameObjects go into.
        internal static int ActiveHandleForNewObject() => GetActiveScene().handle;

        /// The active scene; when no scene is loaded yet, an empty "Untitled" one is made (the first
        /// scene loaded replaces it while nothing has been put into it).
        public static Scene GetActiveScene()
        {
            if (s_Active == null)
            {
                if (s_Scenes.Count == 0)
                {
                    SceneData untitled = NewData("Untitled", -1);
                    untitled.Placeholder = true;
                    s_Scenes.Add(untitled);
                }
                s_Active = s_Scenes[0];
            }
            return new Scene(s_Active.Handle);
        }

        public static bool SetActiveScene(Scene scene)
        {
            SceneData d = s_Scenes.Find(x => x.Handle == scene.handle);
            if (d != null)
            {
                SetActive(d);
            }
            return d != null;
        }

        private static void SetActive(SceneData d)
        {
            if (s_Active != d)
            {
                var previous = new Scene(s_Active != null ? s_Active.Handle : 0);
                s_Active = d;
                activeSceneChanged?.Invoke(previous, new Scene(d.Handle));
            }
        }

        public static Scene GetSceneAt(int index) => new Scene(s_Scenes[index].Handle);

        public static Scene GetSceneByName(string name) => new Scene(s_Scenes.Find(d => d.Name == name || d.Path == name)?.Handle ?? 0);

        public static Scene GetSceneByBuildIndex(int buildIndex) => new Scene(s_Scenes.Find(d => d.BuildIndex == buildIndex)?.Handle ?? 0);

        public static Scene CreateScene(string sceneName)
        {
            SceneData d = NewData(sceneName, -1);
            s_Scenes.Add(d);
            return new Scene(d.Handle);
        }

        public static void MoveGameObjectToScene(GameObject go, Scene scene)
        {
            if (go == null || !scene.isLoaded || go.transform.parent != null)
            {
                throw new ArgumentException("MoveGameObjectToScene needs a root GameObject and a loaded scene.");
            }
            go.m_SceneHandle = scene.handle;
        }

        #region Loading

        // Loads are applied at the start of the next frame, as in Unity.
        public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single) => LoadSceneAsync(sceneName, mode);
        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode = LoadSceneMode.Single) => LoadSceneAsync(sceneBuildIndex, mode);
        /// <summary>
        /// A name missing from the build scenes still loads here, as an empty scene with build
        /// index -1, whereas Unity refuses to load a scene that is not in the build settings and
        /// reports an error.
        /// </summary>
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single) => Request(sceneName, EngineLoop.BuildScenes.IndexOf(sceneName), mode);

        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode = LoadSceneMode.Single)
        {
            List<string> names = EngineLoop.BuildScenes;
            // An out-of-range build index still loads here, as an empty scene named "Scene" plus
            // the index that keeps that index, whereas Unity reports an invalid build index and
            // loads nothing.
            return Request(sceneBuildIndex >= 0 && sceneBuildIndex < names.Count ? names[sceneBuildIndex] : "Scene" + sceneBuildIndex, sceneBuildIndex, mode);
        }

        private static AsyncOperation Request(string name, int buildIndex, LoadSceneMode mode)
        {
            var op = new AsyncOperation();
            EngineLoop.Enqueue(op, () => Load(name, buildIndex, mode));
            return op;
        }

        private static void Load(string name, int buildIndex, LoadSceneMode mode)
        {
            if (s_Active != null && s_Active.Placeholder && new Scene(s_Active.Handle).GetRootGameObjects().Length == 0)
            {
                s_Scenes.Remove(s_Active);
                s_Active = null;
            }
            if (mode == LoadSceneMode.Single)
            {
                Array.ForEach(s_Scenes.ToArray(), Unload);
            }
            SceneData d = NewData(name, buildIndex);
            s_Scenes.Add(d);
            if (mode == LoadSceneMode.Single || s_Active == null)
            {
                SetActive(d);
            }
            s_LevelLoadTime = Time.time;
            sceneLoaded?.Invoke(new Scene(d.Handle), mode);
        }

        private static void Unload(SceneData d)
        {
            if (!d.Loaded)
            {
                return;
            }
            foreach (GameObject root in new Scene(d.Handle).GetRootGameObjects())
            {
                Object.Destroy(root);
            }
            d.Loaded = false;
            s_Scenes.Remove(d);
            if (s_Active == d)
            {
                s_Active = null;
                if (s_Scenes.Count > 0)
                {
                    SetActive(s_Scenes[0]);
                }
            }
            sceneUnloaded?.Invoke(new Scene(d.Handle));
        }

        /// Destroys the scene's root objects at the start of the next frame; null for a scene that is not loaded.
        public static AsyncOperation UnloadSceneAsync(Scene scene)
        {
            SceneData d = s_Scenes.Find(x => x.Handle == scene.handle);
            if (d == null)
            {
                Debug.LogError("Scene to unload is invalid");
                return null;
            }
            var op = new AsyncOperation();
            // Unloading the last loaded scene goes ahead here and leaves no active scene until
            // GetActiveScene makes an "Untitled" one or another scene loads, whereas Unity refuses
            // to unload the last loaded scene and logs an error.
            EngineLoop.Enqueue(op, () => Unload(d));
            return op;
        }

        public static AsyncOperation UnloadSceneAsync(string sceneName) => UnloadSceneAsync(GetSceneByName(sceneName));
        public static AsyncOperation UnloadSceneAsync(int sceneBuildIndex) => UnloadSceneAsync(GetSceneByBuildIndex(sceneBuildIndex));

        #endregion
    }
}
