// Stand-in for Unity's particle system (UnityEngine.ParticleSystem) and its renderer: nothing is drawn; particles
// are emitted at once or by the bursts over the frames of EngineLoop, age by the frame's time and
// die at the end of their lifetime, so they can be counted, read and written back.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ParticleSystemStopBehavior
    {
        StopEmittingAndClear,
        StopEmitting,
    }

    public class ParticleSystem : Component
    {
        private static readonly List<ParticleSystem> s_Systems = new List<ParticleSystem>();
        private static uint s_NextSeed = 1;

        private readonly List<Particle> m_Particles = new List<Particle>();
        private readonly MainModule m_Main = new MainModule();
        private readonly EmissionModule m_Emission = new EmissionModule();
        private bool m_IsPlaying;
        private float m_Time;
        private int[] m_BurstCyclesDone = new int[0];

        public struct Particle
        {
            public uint randomSeed { get; set; }
            public float remainingLifetime { get; set; }
            public float startLifetime { get; set; }
            public Vector3 velocity { get; set; }
            public Vector3 position { get; set; }
            public float rotation { get; set; }
            public float angularVelocity { get; set; }
        }

        public struct MinMaxCurve
        {
            public MinMaxCurve(float constant) : this()
            {
                this.constant = constant;
                constantMax = constant;
            }

            public MinMaxCurve(float multiplier, AnimationCurve curve) : this(multiplier)
            {
                this.curve = curve;
            }

            public float constant { get; set; }
            public float constantMax { get; set; }
            public AnimationCurve curve { get; set; }

            public float Evaluate(float time)
            {
                return curve != null ? curve.Evaluate(time) * constant : constant;
            }
        }

        public struct Burst
        {
            public Burst(float time, short minCount, short maxCount, int cycleCount, float repeatInterval) : this()
            {
                this.time = time;
                count = new MinMaxCurve(minCount);
                this.cycleCount = cycleCount;
                this.repeatInterval = repeatInterval;
            }

            public float time { get; set; }
            public MinMaxCurve count { get; set; }
            public int cycleCount { get; set; }
            public float repeatInterval { get; set; }
        }

        public class MainModule
        {
            public int maxParticles { get; set; } = 1000;
            public float duration { get; set; } = 5f;
            public MinMaxCurve startLifetime { get; set; } = new MinMaxCurve(1f);
        }

        public class EmissionModule
        {
            internal Burst[] m_Bursts = new Burst[0];

            public int burstCount
            {
                get { return m_Bursts.Length; }
            }

            public MinMaxCurve rateOverTime { get; set; }

            public void GetBursts(Burst[] bursts)
            {
                Array.Copy(m_Bursts, bursts, Math.Min(bursts.Length, m_Bursts.Length));
            }

            public void SetBursts(Burst[] bursts)
            {
                m_Bursts = (Burst[])bursts.Clone();
            }

            public void SetBurst(int index, Burst burst)
            {
                m_Bursts[index] = burst;
            }
        }

        public class VelocityOverLifetimeModule
        {
            public MinMaxCurve x { get; set; }
            public MinMaxCurve y { get; set; }
        }

        public MainModule main => m_Main;
        public EmissionModule emission => m_Emission;
        public VelocityOverLifetimeModule velocityOverLifetime { get; } = new VelocityOverLifetimeModule();
        public bool isPaused { get; private set; }
        public bool isEmitting => m_IsPlaying && !isPaused && HasBurstsLeft();

        public ParticleSystem()
        {
            s_Systems.Add(this);
        }

        public void Play(bool withChildren = true)
        {
            if (!m_IsPlaying)
            {
                m_Time = 0f;
                m_BurstCyclesDone = new int[m_Emission.burstCount];
            }
            m_IsPlaying = true;
            isPaused = false;
        }

        public void Pause()
        {
            isPaused = true;
        }

        public void Stop(bool withChildren = true, ParticleSystemStopBehavior stopBehavior = ParticleSystemStopBehavior.StopEmitting)
        {
            m_IsPlaying = false;
            if (stopBehavior == ParticleSystemStopBehavior.StopEmittingAndClear)
            {
                Clear();
            }
        }

        public void Clear()
        {
            m_Particles.Clear();
        }

        public void Emit(int count)
        {
            isPaused = false;
            for (int i = 0; i < count && m_Particles.Count < m_Main.maxParticles; i++)
            {
                float lifetime = m_Main.startLifetime.constantMax;
                m_Particles.Add(new Particle { randomSeed = s_NextSeed++, remainingLifetime = lifetime, startLifetime = lifetime, position = transform.position });
            }
        }

        public int GetParticles(Particle[] particles)
        {
            int count = Math.Min(particles.Length, m_Particles.Count);
            m_Particles.CopyTo(0, particles, 0, count);
            return count;
        }

        public void SetParticles(Particle[] particles, int size)
        {
            m_Particles.Clear();
            m_Particles.AddRange(new ArraySegment<Particle>(particles, 0, size));
        }

        private bool HasBurstsLeft()
        {
            for (int i = 0; i < m_Emission.m_Bursts.Length && i < m_BurstCyclesDone.Length; i++)
            {
                if (m_BurstCyclesDone[i] < Math.Max(1, m_Emission.m_Bursts[i].cycleCount))
                {
                    return true;
                }
            }
            return false;
        }

        // Emits the bursts due and ages the particles of live, unpaused systems by the frame's time.
        internal static void Tick()
        {
            s_Systems.RemoveAll(s => !s);
            foreach (ParticleSystem system in s_Systems.ToArray())
            {
                if (system.isPaused || !system.gameObject.activeInHierarchy)
                {
                    continue;
                }
                for (int i = system.m_Particles.Count - 1; i >= 0; i--)
                {
                    Particle particle = system.m_Particles[i];
                    particle.remainingLifetime -= Time.deltaTime;
                    if (particle.remainingLifetime <= 0f)
                    {
                        system.m_Particles.RemoveAt(i);
                    }
                    else
                    {
                        system.m_Particles[i] = particle;
                    }
                }
                if (system.m_IsPlaying)
                {
                    system.m_Time += Time.deltaTime;
                    Burst[] bursts = system.m_Emission.m_Bursts;
                    for (int i = 0; i < bursts.Length && i < system.m_BurstCyclesDone.Length; i++)
                    {
                        while (system.m_BurstCyclesDone[i] < Math.Max(1, bursts[i].cycleCount) && system.m_Time >= bursts[i].time + system.m_BurstCyclesDone[i] * bursts[i].repeatInterval)
                        {
                            system.Emit((int)bursts[i].count.constant);
                            system.m_BurstCyclesDone[i]++;
                        }
                    }
                }
            }
        }

        internal static void Reset() => s_Systems.Clear();
    }

    /// <summary>Stand-in for Unity's ParticleSystemRenderer: holds its trail material.</summary>
    public class ParticleSystemRenderer : Renderer
    {
        public Material trailMaterial { get; set; }
    }
}
