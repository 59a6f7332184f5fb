using System;
using System.Globalization;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

// The engine stand-in is one static world: the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    /// <summary>
    /// Test helpers: a clean engine per test and access to serialized fields, as a scene would set them.
    /// </summary>
    public static class Engine
    {
        /// <summary>
        /// One persistent data folder for the whole run, since the save manager keeps its path.
        /// </summary>
        public static readonly string DataPath = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));

        /// <summary>
        /// Clears the engine, the game's plain singletons and the debug menu's unlock flag, as a new
        /// start of the game does, puts the character prefab where the game loads it and loads the
        /// save data, as the start does before anything reads it.
        /// </summary>
        public static void Reset()
        {
            EngineLoop.Reset();
            EngineLoop.PersistentDataPath = DataPath;
            foreach (var type in typeof(View).Assembly.GetTypes())
            {
                if (type.BaseType != null && type.BaseType.IsGenericType && type.BaseType.GetGenericTypeDefinition() == typeof(Singleton<>))
                {
                    type.BaseType.GetField("s_Instance", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
                }
            }
            NorleRia.DebugMenu.DressUpMenu.UnlockFreeClothing = false;
            SceneContent.AddCharacterPrefab();
            SaveManager.Instance.Load();
        }

        /// <summary>
        /// A new instance of a save-backed singleton, initialized as the game creates it, from the
        /// save data as it is now.
        /// </summary>
        public static T NewSingleton<T>() where T : new()
        {
            var instance = new T();
            typeof(T).GetMethod("Initialize", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(instance, null);
            return instance;
        }

        /// <summary>
        /// Runs frames until the flow is done with its actions, and one more.
        /// </summary>
        public static void RunUntilIdle(int maxFrames = 50)
        {
            EngineLoop.Frame();
            EngineLoop.RunUntil(() => !FlowManager.Instance.IsBusy, maxFrames);
            EngineLoop.Frame();
        }

        /// <summary>
        /// Runs the action under the named culture, as on a device set to it, then puts the culture back.
        /// </summary>
        public static void InCulture(string name, Action action)
        {
            var culture = CultureInfo.CurrentCulture;
            try
            {
                CultureInfo.CurrentCulture = new CultureInfo(name);
                action();
            }
            finally
            {
                CultureInfo.CurrentCulture = culture;
            }
        }

        public static void SetField(object target, string name, object value)
        {
            FindField(target, name).SetValue(target, value);
        }

        public static T GetField<T>(object target, string name)
        {
            return (T)FindField(target, name).GetValue(target);
        }

        private static FieldInfo FindField(object target, string name)
        {
            for (var type = target.GetType(); type != null; type = type.BaseType)
            {
                var field = type.GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                if (field != null)
                {
                    return field;
                }
            }
            throw new ArgumentException(name);
        }
    }
}
