/*
 * Measures device speed by running, for each value of Benchmark.eType in declaration order, a loop
 * of small work units for about 5 ms in each of three consecutive frames, and counting the units
 * as that type's score. StartTests launches the coroutine; each type's score goes to onTestDone as
 * soon as its three frames end, and onAllTestsDone follows the last type. A faster device gets a
 * higher number for the same type.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using UnityEngine;

namespace NorleRia.Benchmarking
{
    /// <summary>
    /// Runs one short test per benchmark type, each over a few frames, and reports as its score how
    /// many times the test's work was done.
    /// </summary>
    public class BenchmarkRunner : MonoBehaviour
    {
        private const int TEST_FRAMES = 3;
        /// <summary>
        /// Each frame's busy loop runs until at least this many milliseconds pass, so one type gets
        /// about 15 ms of work spread over three frames.
        /// </summary>
        private const long MILLISECONDS_PER_FRAME = 5;
        private const int BLOCK_SIZE = 64 * 1024;
        private const string LOADING_TEST_PATH = "Localization/en";

        private byte[] m_Block = new byte[BLOCK_SIZE];

        /// <summary>
        /// Tests every type in order; the version names the configuration the scores are for.
        /// </summary>
        public void StartTests(int version, Action<Benchmark.eType, long> onTestDone, Action onAllTestsDone)
        {
            StartCoroutine(RunTests(onTestDone, onAllTestsDone));
        }

        private IEnumerator RunTests(Action<Benchmark.eType, long> onTestDone, Action onAllTestsDone)
        {
            foreach (Benchmark.eType type in Enum.GetValues(typeof(Benchmark.eType)))
            {
                long score = 0;
                for (int frame = 0; frame < TEST_FRAMES; frame++)
                {
                    var watch = Stopwatch.StartNew();
                    // The time is checked before each unit, so the last unit can run past the
                    // limit; for example, a unit that takes 0.5 ms gives about 10 per frame and 30
                    // in all.
                    while (watch.ElapsedMilliseconds < MILLISECONDS_PER_FRAME)
                    {
                        DoWork(type);
                        score++;
                    }
                    yield return null;
                }
                onTestDone(type, score);
            }
            onAllTestsDone();
        }

        private void DoWork(Benchmark.eType type)
        {
            switch (type)
            {
                case Benchmark.eType.LOADING:
                    Resources.UnloadAsset(Resources.Load<TextAsset>(LOADING_TEST_PATH));
                    break;
                case Benchmark.eType.RENDERING:
                    new Material(Shader.Find(GameConstants.CLOTHING_SHADER_NAME)).SetTexture("_MainTex", null);
                    break;
                case Benchmark.eType.STORAGE:
                    File.WriteAllBytes(Path.Combine(Application.persistentDataPath, Benchmark.SAVE_KEY), m_Block);
                    break;
                case Benchmark.eType.RAM:
                    m_Block = new byte[BLOCK_SIZE];
                    break;
                default:
                    GC.Collect(0);
                    break;
            }
        }
    }
}
