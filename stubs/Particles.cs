// Stand-in for Unity's ParticleSystem: nothing is drawn; it holds its particles and modules and
// runs them over the frames of EngineLoop. Play emits its bursts and its rate until its duration,
// Emit adds particles at once (and sets a paused system running); each particle moves by its
// velocity, ages, and dies at the end of its lifetime.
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
        /// Stand-in only: the speed a particle leaves the emitter with, in a random direction.
        private const float k_StartSpeed = 5f;

        private static readonly List<ParticleSystem> s_All = new List<ParticleSystem>();
        private static uint s_NextSeed;

        public struct Particle
        {
            public uint randomSeed;
            public float remainingLifetime;
            public float startLifetime;
            public Vector3 position;
            public Vector3 velocity;
            public float rotation;
            public float angularVelocity;
        }

        public struct MinMaxCurve
        {
            public MinMaxCurve(float constant) : this()
            {
                constantMax = constant;
                curveMultiplier = 1f;
            }

            public MinMaxCurve(float multiplier, AnimationCurve curve) : this(multiplier)
            {
                curveMultiplier = multiplier;
                this.curve = curve;
            }

            public float constantMax { get; set; }
            public float constant { get => constantMax; set => constantMax = value; }
            public float curveMultiplier { get; set; }
            public AnimationCurve curve { get; set; }

            public float Evaluate(float time) => curve != null ? curve.Evaluate(time) * curveMultiplier : constantMax;

            public static implicit operator MinMaxCurve(float constant) => new MinMaxCurve(constant);
        }

        public struct Burst
        {
            public Burst(float time, short minCount, short maxCount, int cycleCount, float repeatInterval)
            {
                this.time = time;
                // minCount is ignored, so every burst emits maxCount particles, where Unity picks
                // a count between the two.
                count = new MinMaxCurve(maxCount);
                this.cycleCount = cycleCount;
                this.repeatInterval = repeatInterval;
            }

            public float time { get; set; }
            public MinMaxCurve count { get; set; }
            public int cycleCount { get; set; }
            public float repeatInterval { get; set; }
        }

        public struct MainModule
        {
            internal ParticleSystem m_System;
            public int maxParticles { get => m_System.m_MaxParticles; set => m_System.m_MaxParticles = value; }
            public float duration { get => m_System.m_Duration; set => m_System.m_Duration = value; }
            public MinMaxCurve startLifetime { get => m_System.m_StartLifetime; set => m_System.m_StartLifetime = value; }
        }

        public struct EmissionModule
        {
            internal ParticleSystem m_System;
            public int burstCount => m_System.m_Bursts.Count;
            public MinMaxCurve rateOverTime { get => m_System.m_Rate; set => m_System.m_Rate = value; }
            public void GetBursts(Burst[] bursts) => m_System.m_Bursts.CopyTo(0, bursts, 0, Math.Min(bursts.Length, burstCount));
            public void SetBursts(Burst[] bursts) => m_System.m_Bursts = new List<Burst>(bursts);
            public void SetBurst(int index, Burst burst) => m_System.m_Bursts[index] = burst;
        }

        public struct VelocityOverLifetimeModule
        {
            public MinMaxCurve x { get; set; }
            public MinMaxCurve y { get; set; }
        }

        private readonly List<Particle> m_Particles = new List<Particle>();
        private List<Burst> m_Bursts = new List<Burst>();
        private int m_MaxParticles = 1000;
        private float m_Duration = 5f;
        private MinMaxCurve m_StartLifetime = 5f;
        /// <summary>
        /// Left at its default of zero, so a new system emits nothing over time until rateOverTime
        /// is set, while Unity starts a new system at 10 particles per second.
        /// </summary>
        private MinMaxCurve m_Rate;
        private float m_Time;
        private float m_RateCarry;

        public ParticleSystem()
        {
            s_All.Add(this);
        }

        public MainModule main => new MainModule { m_System = this };
        public EmissionModule emission => new EmissionModule { m_System = this };
        /// <summary>
        /// Stored only: Simulate never reads these curves, whereas Unity adds them to each
        /// particle's velocity.
        /// </summary>
        public VelocityOverLifetimeModule velocityOverLifetime { get; set; }
        public bool isEmitting { get; private set; }
        public bool isPaused { get; private set; }
        public bool isPlaying => !isPaused && (isEmitting || m_Particles.Count > 0);
        public int particleCount => m_Particles.Count;

        public void Play() => Play(true);

        public void Play(bool withChildren)
        {
            if (!isPaused || !isEmitting)
            {
                m_Time = 0f;
                m_RateCarry = 0f;
                isEmitting = true;
            }
            isPaused = false;
        }

        public void Pause() => isPaused = true;

        public void Stop() => Stop(true, ParticleSystemStopBehavior.StopEmitting);

        public void Stop(bool withChildren, ParticleSystemStopBehavior stopBehavior)
        {
            isEmitting = false;
            if (stopBehavior == ParticleSystemStopBehavior.StopEmittingAndClear)
            {
                Clear();
            }
        }

        public void Clear() => m_Particles.Clear();

        public void Emit(int count)
        {
            isPaused = false;
            for (int i = 0; i < count && m_Particles.Count < m_MaxParticles; i++)
            {
                // Only the constant is read, so a startLifetime curve is ignored; the start speed
                // is always k_StartSpeed in the XY plane, where Unity uses main.startSpeed and the
                // shape module.
                float lifetime = m_StartLifetime.constantMax;
                m_Particles.Add(new Particle
                {
                    randomSeed = ++s_NextSeed,
                    remainingLifetime = lifetime,
                    startLifetime = lifetime,
                    position = transform.position,
                    velocity = (Vector3)Random.insideUnitCircle.normalized * k_StartSpeed,
                });
            }
        }

        public int GetParticles(Particle[] particles)
        {
            int count = Math.Min(particles.Length, m_Particles.Count);
            m_Particles.CopyTo(0, particles, 0, count);
            return count;
        }

        /// A particle set with no remaining lifetime dies.
        public void SetParticles(Particle[] particles, int size)
        {
            m_Particles.Clear();
            for (int i = 0; i < size; i++)
            {
                if (particles[i].remainingLifetime > 0f)
                {
                    m_Particles.Add(particles[i]);
                }
            }
        }

        // Runs the systems of live, active objects by the frame's time.
        internal static void Tick()
        {
            s_All.RemoveAll(ps => !ps);
            foreach (ParticleSystem ps in s_All.ToArray())
            {
                if (!ps.isPaused && ps.gameObject.activeInHierarchy)
                {
                    ps.Simulate(Time.deltaTime);
                }
            }
        }

        internal static void Reset() => s_All.Clear();

        private void Simulate(float deltaTime)
        {
            for (int i = m_Particles.Count - 1; i >= 0; i--)
            {
                Particle p = m_Particles[i];
                p.remainingLifetime -= deltaTime;
                p.position += p.velocity * deltaTime;
                p.rotation += p.angularVelocity * deltaTime;
                if (p.remainingLifetime <= 0f)
                {
                    m_Particles.RemoveAt(i);
                }
                else
                {
                    m_Particles[i] = p;
                }
            }
            if (!isEmitting)
            {
                return;
            }
            float start = m_Time;
            m_Time += deltaTime;
            foreach (Burst burst in m_Bursts)
            {
                // A cycleCount of 0 fires the burst once here, while Unity repeats such a burst
                // without end.
                for (int cycle = 0; cycle < Math.Max(1, burst.cycleCount); cycle++)
                {
                    float at = burst.time + cycle * burst.repeatInterval;
                    if (at >= start && at < m_Time)
                    {
                        Emit((int)burst.count.constant);
                    }
                }
            }
            m_RateCarry += m_Rate.Evaluate(start / m_Duration) * deltaTime;
            Emit((int)m_RateCarry);
            m_RateCarry -= (int)m_RateCarry;
            // There is no looping: emission always ends after one duration, while Unity restarts
            // the cycle when main.loop is on, as it is by default.
            if (m_Time >= m_Duration)
            {
                isEmitting = false;
            }
        }
    }

    /// <summary>Stand-in for Unity's ParticleSystemRenderer: holds its trail material.</summary>
    public class ParticleSystemRenderer : Renderer
    {
        public Material trailMaterial { get; set; }
    }
}
