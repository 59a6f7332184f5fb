/*
 * Runs device benchmarks once per session and reports a quality tier for each test type.
 * RunBenchmarks loads a configuration asset and a runner prefab from Resources, instantiates the
 * runner, and hands it callbacks. The configuration turns each finished test's score into a tier,
 * which is stored; when all tests finish, the runner is destroyed and the caller's callback fires
 * once. Types with no stored result read as LOWEST, so the IsLowEnd properties report true until
 * their test has been scored.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace NorleRia.Benchmarking
{
    public static class Benchmark
    {
        public enum eQuality
        {
            LOWEST = 0,
            MEDIUM = 8,
            HIGHEST = 16
        }

        public enum eType
        {
            LOADING,
            RENDERING,
            STORAGE,
            RAM,
            GARBAGE_COLLECTION

        }

        private const string CONFIGURATION_PATH = "ScriptableObjects/Benchmark/BenchmarkConfiguration";
        private const string RUNNER_PATH = "Prefabs/Benchmark/BenchmarkRunner";

        public const string SAVE_KEY = "EDITOR_Benchmark";

        private static bool m_IsInitialized = false;
        private static Action m_OnBenchmarkDone;
        private static Dictionary<eType, eQuality> m_Benchmarks = new Dictionary<eType, eQuality>();


        private static BenchmarkConfiguration m_Configuration;
        private static BenchmarkRunner m_BenchmarkRunner;

        public static bool IsLowEndLoader { get { return GetQuality(eType.LOADING) == eQuality.LOWEST; } }
        public static bool IsLowEndRenderer { get { return GetQuality(eType.RENDERING) == eQuality.LOWEST; } }
        public static bool IsLowEndStorage { get { return GetQuality(eType.STORAGE) == eQuality.LOWEST; } }
        public static bool IsLowEndRAM { get { return GetQuality(eType.RAM) == eQuality.LOWEST; } }

        public static void RunBenchmarks(Action onBenchmarkDone)
        {
            // Only the first call does anything; callbacks passed to later calls are never stored
            // or invoked.
            if (!m_IsInitialized)
            {
                m_IsInitialized = true;
                m_OnBenchmarkDone = onBenchmarkDone;
                SetupTests();
                StartTests();

            }
        }

        public static eQuality GetQuality(eType type)
        {
            return m_Benchmarks.ContainsKey(type) ? m_Benchmarks[type] : eQuality.LOWEST;
        }

        private static void SetupTests()
        {
            m_Configuration = Resources.Load<BenchmarkConfiguration>(CONFIGURATION_PATH);
            m_BenchmarkRunner = Resources.Load<BenchmarkRunner>(RUNNER_PATH);
            if (m_BenchmarkRunner != null)
            {
                // Instantiate makes a scene copy of the loaded prefab, and the field then holds
                // that copy, which OnAllTestsDone destroys.
                m_BenchmarkRunner = GameObject.Instantiate<BenchmarkRunner>(m_BenchmarkRunner);
            }
        }

        private static void StartTests()
        {
            if (m_BenchmarkRunner != null && m_Configuration != null)
            {
                m_BenchmarkRunner.StartTests(m_Configuration.VersionNumber, OnTestDone, OnAllTestsDone);
            }
            else
            {
                // Without a runner or a configuration nothing is measured, and the done callback
                // runs before RunBenchmarks returns.
                OnAllTestsDone();
            }
        }

        private static void OnTestDone(eType type, long score)
        {
            // The first score for a type wins; repeats, and any score arriving with no
            // configuration, are dropped.
            if (m_Configuration != null && !m_Benchmarks.ContainsKey(type))
            {
                eQuality quality = m_Configuration.GetQuality(type, score);
                m_Benchmarks.Add(type, quality);
            }
        }

        private static void OnAllTestsDone()
        {
            if (m_BenchmarkRunner != null)
            {
                GameObject.Destroy(m_BenchmarkRunner.gameObject);
                m_BenchmarkRunner = null;
            }

            if (m_OnBenchmarkDone != null)
            {
                m_OnBenchmarkDone();
                // Cleared after the call so the callback can't fire twice.
                m_OnBenchmarkDone = null;
            }
        }
    }
}
