// Stand-in for Unity's player loop: EngineLoop (not a Unity API) runs frames for the Player
// example and the tests; Time is Unity's UnityEngine.Time, driven by fixed virtual frames.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Time
    {
        internal const float k_FrameLength = 1f / 30f;

        public static float deltaTime { get; internal set; }

        public static float unscaledDeltaTime { get; internal set; }

        public static float smoothDeltaTime => deltaTime;

        public static float time { get; internal set; }

        public static float unscaledTime { get; internal set; }

        public static float timeSinceLevelLoad => time - SceneManager.s_LevelLoadTime;

        public static float realtimeSinceStartup => unscaledTime;

        public static int frameCount { get; internal set; }

        public static float timeScale { get; set; } = 1f;

        public static float fixedDeltaTime { get; set; } = 0.02f;

        public static float fixedTime => time;

        public static float maximumDeltaTime { get; set; } = 1f / 3f;

        public static int captureFramerate { get; set; }

        internal static void Reset()
        {
            deltaTime = 0f;
            unscaledDeltaTime = 0f;
            time = 0f;
            unscaledTime = 0f;
            frameCount = 0;
            timeScale = 1f;
            fixedDeltaTime = 0.02f;
        }

        internal static void Advance()
        {
            unscaledDeltaTime = k_FrameLength;
            deltaTime = k_FrameLength * timeScale;
            unscaledTime += unscaledDeltaTime;
            time += deltaTime;
            frameCount++;
        }
    }

    /// Stand-in only: the frame pump that does what Unity's player loop does.
    public static class EngineLoop
    {
        private static readonly List<KeyValuePair<Object, float>> s_TimedDestroys = new List<KeyValuePair<Object, float>>();
        private static readonly List<AsyncOperation> s_PendingOperations = new List<AsyncOperation>();
        private static string s_PersistentDataPath;

        /// Scene names by build index.
        public static List<string> BuildScenes { get; } = new List<string> { "Initialization" };

        /// The folder behind Application.persistentDataPath; created on first use.
        public static string PersistentDataPath
        {
            get
            {
                if (s_PersistentDataPath == null)
                {
                    string env = Environment.GetEnvironmentVariable("GAME_PERSISTENT_DATA_PATH");
                    s_PersistentDataPath = string.IsNullOrEmpty(env) ? Path.Combine(Path.GetTempPath(), "boutique-game") : env;
                }
                Directory.CreateDirectory(s_PersistentDataPath);
                return s_PersistentDataPath;
            }
            set => s_PersistentDataPath = value;
        }

        /// True while Frame() runs.
        public static bool InFrame { get; private set; }

        /// Calls every static [RuntimeInitializeOnLoadMethod] method of the assembly for that load type.
        public static void RunInitializeOnLoadMethods(Assembly assembly, RuntimeInitializeLoadType loadType)
        {
            Type[] types;
            try
            {
                types = assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                types = e.Types;
            }
            const BindingFlags flags = BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            foreach (Type t in types)
            {
                if (t == null)
                {
                    continue;
                }
                foreach (MethodInfo m in t.GetMethods(flags))
                {
                    var attr = m.GetCustomAttribute<RuntimeInitializeOnLoadMethodAttribute>();
                    if (attr == null || attr.loadType != loadType || m.GetParameters().Length != 0 || m.ContainsGenericParameters)
                    {
                        continue;
                    }
                    try
                    {
                        m.Invoke(null, null);
                    }
                    catch (TargetInvocationException e)
                    {
                        Debug.LogException(e.InnerException ?? e);
                    }
                }
            }
        }

        /// Runs one frame.
        public static void Frame()
        {
            InFrame = true;
            try
            {
                Time.Advance();
                RunPendingOperations();
                Lifecycle.RunStarts();
                Lifecycle.RunMessage("Update");
                Playables.PlayableDirector.Tick();
                ParticleSystem.Tick();
                Coroutines.ResumeFramePass();
                Lifecycle.RunMessage("LateUpdate");
                Coroutines.EndOfFramePass();
                Coroutines.RunInvokes();
                RunTimedDestroys();
                RemoveDestroyed();
                Input.EndFrame();
            }
            finally
            {
                InFrame = false;
            }
        }

        /// Runs frames until done() is true or maxFrames have run; returns the frames run.
        public static int RunUntil(Func<bool> done, int maxFrames)
        {
            int frames = 0;
            while (frames < maxFrames && !done())
            {
                Frame();
                frames++;
            }
            return frames;
        }

        /// Destroys every object, unloads every scene, drops pending work and resets Time.
        public static void Reset()
        {
            foreach (GameObject go in GameObject.s_All.ToArray())
            {
                if (go.transform.parent == null)
                {
                    go.DestroyNow();
                }
            }
            foreach (ScriptableObject so in ScriptableObject.s_All.ToArray())
            {
                so.DestroyNow();
            }
            RemoveDestroyed();
            GameObject.s_All.Clear();
            MonoBehaviour.s_All.Clear();
            ScriptableObject.s_All.Clear();
            Coroutines.Clear();
            Playables.PlayableDirector.Reset();
            ParticleSystem.Reset();
            s_TimedDestroys.Clear();
            s_PendingOperations.Clear();
            SceneManager.Reset();
            Resources.ClearCache();
            PlayerPrefs.Forget();
            Time.Reset();
            Input.Reset();
            RenderTexture.active = null;
            Application.LastOpenedUrl = null;
            AndroidJavaObject.Calls.Clear();
            global::AppLovin.Reset();
            global::MoPubAndroid.Reset();
            Purchasing.UnityPurchasing.Reset();
            global::Amplitude.Reset();
        }

        internal static void ScheduleDestroy(Object obj, float when) => s_TimedDestroys.Add(new KeyValuePair<Object, float>(obj, when));

        // Queues work done at the start of a later frame; the operation then completes.
        internal static void Enqueue(AsyncOperation op, Action work)
        {
            op.m_Work = work;
            op.m_RequestFrame = Time.frameCount;
            op.progress = 0f;
            s_PendingOperations.Add(op);
        }

        private static void RunPendingOperations()
        {
            foreach (AsyncOperation op in s_PendingOperations.ToArray())
            {
                if (op.m_RequestFrame >= Time.frameCount)
                {
                    continue;
                }
                if (!op.allowSceneActivation)
                {
                    op.progress = 0.9f;
                    continue;
                }
                s_PendingOperations.Remove(op);
                try
                {
                    if (op.m_Work != null)
                    {
                        op.m_Work();
                    }
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
                op.Complete();
            }
        }

        private static void RunTimedDestroys()
        {
            foreach (KeyValuePair<Object, float> pair in s_TimedDestroys.ToArray())
            {
                if (pair.Value <= Time.time)
                {
                    s_TimedDestroys.Remove(pair);
                    Object.Destroy(pair.Key);
                }
            }
        }

        // Physically removes destroyed objects from hierarchies and registries.
        internal static void RemoveDestroyed()
        {
            GameObject.s_All.RemoveAll(go =>
            {
                if (!go.m_Destroyed)
                {
                    go.m_Components.RemoveAll(c => c.m_Destroyed);
                    return false;
                }
                Transform t = go.transform;
                if (t.m_Parent != null)
                {
                    t.m_Parent.m_Children.Remove(t);
                }
                return true;
            });
            MonoBehaviour.s_All.RemoveAll(mb => mb.m_Destroyed);
        }
    }
}
