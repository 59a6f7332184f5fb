using System;
using System.Collections.Generic;
using UnityEngine;

namespace NorleRia.Benchmarking
{
    /// <summary>
    /// The score thresholds that turn each benchmark test's score into a quality tier.
    /// </summary>
    [CreateAssetMenu(fileName = "BenchmarkConfiguration", menuName = "ScriptableObjects/Benchmark/Configuration")]
    public class BenchmarkConfiguration : ScriptableObject
    {
        [Serializable]
        private struct sThresholds
        {
            public Benchmark.eType Type;
            /// <summary>
            /// The lowest scores that reach MEDIUM and HIGHEST.
            /// </summary>
            public long Medium;
            public long Highest;
        }

        [SerializeField]
        private int m_VersionNumber;

        [SerializeField]
        private List<sThresholds> m_Thresholds = new List<sThresholds>();

        /// <summary>
        /// The version of the tests the thresholds were set for.
        /// </summary>
        public int VersionNumber { get { return m_VersionNumber; } }

        /// <summary>
        /// LOWEST for a type without thresholds.
        /// </summary>
        public Benchmark.eQuality GetQuality(Benchmark.eType type, long score)
        {
            int index = m_Thresholds.FindIndex(x => x.Type == type);
            if (index < 0 || score < m_Thresholds[index].Medium)
            {
                return Benchmark.eQuality.LOWEST;
            }
            return score < m_Thresholds[index].Highest ? Benchmark.eQuality.MEDIUM : Benchmark.eQuality.HIGHEST;
        }
    }
}
