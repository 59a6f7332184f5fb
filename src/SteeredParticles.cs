/*
 * Steers the particles of the attached ParticleSystem from where they were emitted toward a target
 * point, and reports their arrival through callbacks. Initialize sets the target and callbacks and
 * snapshots the authored bursts. Emit places the emitter, resets per-emission state and emits in
 * one of four ways: by a direct count, as one repeated burst, as a proportional split over the
 * authored bursts, or through a scaled rate curve. Each Update moves every live particle along a
 * path from its captured start to the target, driven by its lifetime progress. A particle counts
 * as absorbed when its random seed vanishes from the system.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(ParticleSystem))]
public class SteeredParticles : MonoBehaviour {
    private const float ABSORB_RATIO = 1f;
    private const float RESET_ROTATION_SPEED = 18f;

    [SerializeField]
    private bool m_UseCurveOffset;
    [SerializeField]
    private MinMaxFloat m_XCurveOffsetFactor;
    [SerializeField]
    private MinMaxFloat m_YCurveOffsetFactor;

    [SerializeField]
    private bool m_IsPausable = true;
    [SerializeField]
    private float m_MinAbsorbDistance = 0.1f;

    private ParticleSystem m_ParticleSystem;
    private ParticleSystem.Particle[] m_Particles;

    /// <summary>
    /// Stearing only marks that the first-arrival callback has fired; steering itself goes on until
    /// absorbing is also done.
    /// </summary>
    private bool m_IsDoneStearing = false;
    private bool m_IsDoneAbsorbing = false;
    private bool m_HasStartedEmission = false;
    private object[] m_Parameters;

    private OnEventComplete m_OnFirstParticleTargetReached;
    private OnEventComplete m_OnSingleParticleAbsorbed;
    private OnEventComplete m_OnAllParticlesAbsorbed;

    private bool m_DeactivateOnComplete = false;
    /// <summary>
    /// Set only in Emit, to 1; before any Emit it is 0, and the steering test in Update never
    /// passes.
    /// </summary>
    private float m_SteerDelayRatio;

    private Dictionary<uint, Vector2> m_InitialParticleVelocities;
    private Dictionary<uint, Vector2> m_InitialParticlePositions;
    private float[] m_ParticleLerpRatio;
    private Dictionary<uint, Vector2> m_ParticleOffsetFactor;

    private Vector3 m_Target = Vector3.zero;

    private ParticleSystem.Burst[] m_BaseBurst;
    private float m_TotalBurstCount;

    /// <summary>
    /// Seeds from this frame and the last; a seed present last frame and missing now is a particle
    /// that died, reported as one absorption.
    /// </summary>
    List<uint> m_CurrentParticleSeeds = new List<uint>();
    List<uint> m_PreviousParticleSeeds = new List<uint>();

    private bool m_IsInitialized = false;
    private bool m_IsPlayingEffect = false;

    Vector3 m_UpdatePosition = Vector3.zero;

    public bool IsPlayingEffect {
        get { return m_IsPlayingEffect; }
    }

    public delegate void OnEventComplete(params object[] parameters);

    void Awake() {
        m_ParticleSystem = GetComponent<ParticleSystem>();
        // GetParticles copies into this buffer, sized to the system's particle limit so every live
        // particle fits.
        m_Particles = new ParticleSystem.Particle[m_ParticleSystem.main.maxParticles];
    }

    void Update() {
        // The system is held paused while the game is paused (for pausable instances), before
        // Initialize, and once both the first arrival and full absorption have happened.
        if ((PauseManager.Instance.IsPaused && m_IsPausable) || ((m_IsDoneStearing && m_IsDoneAbsorbing) || !m_IsInitialized)) {
            if (!m_ParticleSystem.isPaused) {
                m_ParticleSystem.Pause();
            }
            return;
        }

        // Past the gate, a system it paused runs again.
        if (m_ParticleSystem.isPaused) {
            m_ParticleSystem.Play();
        }

        int count = m_ParticleSystem.GetParticles(m_Particles);

        if (!m_HasStartedEmission) {
            // Nothing is checked until the first frame with a live particle after Emit, so the
            // start-up delay of a Play-based emission isn't mistaken for everything being
            // absorbed.
            if (count <= 0) {
                return;
            } else {
                m_HasStartedEmission = true;
            }
        }

        m_CurrentParticleSeeds.Clear();
        for (int i = 0; i < count; i++) {
            m_CurrentParticleSeeds.Add(m_Particles[i].randomSeed);
        }

        for (int i = 0; i < m_PreviousParticleSeeds.Count; i++) {
            if (!m_CurrentParticleSeeds.Contains(m_PreviousParticleSeeds[i])) {
                if (m_OnSingleParticleAbsorbed != null) {
                    m_OnSingleParticleAbsorbed(m_Parameters);
                }
            }
        }

        m_PreviousParticleSeeds.Clear();
        m_PreviousParticleSeeds.AddRange(m_CurrentParticleSeeds);

        // Runs once per emission: the flag stops it repeating, and returning before SetParticles
        // leaves the empty system as it is.
        if (!m_IsDoneAbsorbing && count == 0) {
            m_IsPlayingEffect = false;
            m_IsDoneAbsorbing = true;
            if (m_OnAllParticlesAbsorbed != null) {
                m_OnAllParticlesAbsorbed(m_Parameters);
            }
            if (m_DeactivateOnComplete) {
                this.gameObject.SetActive(false);
            }
            return;
        }

        for (int i = 0; i < count; i++) {
            // With the ratio at 1, a particle is steered as soon as its remaining lifetime drops
            // below its start lifetime; at 0.5 it would wait until half its life had passed.
            if (m_Particles[i].remainingLifetime < m_Particles[i].startLifetime * m_SteerDelayRatio) {
                if (i < m_ParticleLerpRatio.Length) {
                    // The start state is kept by seed, since indices shift when particles die, and
                    // captured once per particle. Emit reallocates these maps, so each emission
                    // captures afresh.
                    if (!m_InitialParticleVelocities.ContainsKey(m_Particles[i].randomSeed)) {
                        m_InitialParticleVelocities[m_Particles[i].randomSeed] = m_Particles[i].velocity;
                        m_Particles[i].angularVelocity = 0;
                        m_InitialParticlePositions[m_Particles[i].randomSeed] = m_Particles[i].position;
                        m_ParticleOffsetFactor[m_Particles[i].randomSeed] = new Vector2(
                                                        Random.Range(m_XCurveOffsetFactor.Min, m_XCurveOffsetFactor.Max),
                                                        Random.Range(m_YCurveOffsetFactor.Min, m_YCurveOffsetFactor.Max));
                    }
                }

                if (m_UseCurveOffset) {
                    // Progress is the fraction of lifetime used: 0.75 remaining of 1 gives 0.25.
                    // Without the curve offset it is eased by QuadInOutInterpolation, which maps
                    // 0.25 to 0.125 and 0.75 to 0.875.
                    m_ParticleLerpRatio[i] = 1 - m_Particles[i].remainingLifetime / m_Particles[i].startLifetime;
                } else {
                    m_ParticleLerpRatio[i] = QuadInOutInterpolation(0, 1, 1 - m_Particles[i].remainingLifetime / m_Particles[i].startLifetime);
                }

                // Start positions are stored as Vector2, so their z is 0 here and is replaced with
                // the target's z next. At progress 1 the lerp lands exactly on the target.
                m_UpdatePosition = Vector3.Lerp(m_InitialParticlePositions[m_Particles[i].randomSeed], m_Target, m_ParticleLerpRatio[i]);

                m_UpdatePosition.z = m_Target.z;

                // The velocity-over-lifetime module's x and y curves are sampled at the progress
                // and added as a position offset, scaled by the particle's random factor; at
                // progress 1 the particle sits at the target plus the factor times the curves' end
                // values.
                if (m_UseCurveOffset) {
                    m_UpdatePosition.x += m_ParticleOffsetFactor[m_Particles[i].randomSeed].x * m_ParticleSystem.velocityOverLifetime.x.Evaluate(m_ParticleLerpRatio[i]);
                    m_UpdatePosition.y += m_ParticleOffsetFactor[m_Particles[i].randomSeed].y * m_ParticleSystem.velocityOverLifetime.y.Evaluate(m_ParticleLerpRatio[i]);
                }

                // Rotation eases toward 0 by up to 18 degrees per Update, not scaled by frame
                // time.
                m_Particles[i].rotation = Mathf.MoveTowardsAngle(m_Particles[i].rotation, 0, RESET_ROTATION_SPEED);

                m_Particles[i].position = m_UpdatePosition;

                // Only the first particle within the absorb distance fires the callback; the flag
                // blocks later ones.
                if (Vector3.Distance(m_Particles[i].position, m_Target) <= m_MinAbsorbDistance && !m_IsDoneStearing) {
                    m_IsDoneStearing = true;
                    if (m_OnFirstParticleTargetReached != null) {
                        m_OnFirstParticleTargetReached(m_Parameters);
                    }
                }
            }
        }
        m_ParticleSystem.SetParticles(m_Particles, count);
    }

    void OnDestroy() {
        Reset();
    }

    public void Initialize(Vector3 target, bool deactivateOnComplete = false,
                            OnEventComplete onFirstParticleReachedTarget = null,
                            OnEventComplete onSingleParticleAbsorbed = null,
                            OnEventComplete onAbsorbComplete = null, params object[] parameters) {

        m_Target = target;
        m_DeactivateOnComplete = deactivateOnComplete;
        m_OnFirstParticleTargetReached = onFirstParticleReachedTarget;
        m_OnSingleParticleAbsorbed = onSingleParticleAbsorbed;
        m_OnAllParticlesAbsorbed = onAbsorbComplete;
        // Snapshots the bursts as authored and sums their constant counts, so SetMultiBurst can
        // split an emission in these proportions. Calling Initialize again after a multi-burst
        // Emit snapshots the rewritten counts instead.
        m_BaseBurst = new ParticleSystem.Burst[m_ParticleSystem.emission.burstCount];
        m_ParticleSystem.emission.GetBursts(m_BaseBurst);
        m_TotalBurstCount = 0f;
        foreach (var burst in m_BaseBurst) {
            m_TotalBurstCount += burst.count.constant;
        }
        m_Parameters = parameters;
        m_IsInitialized = true;
    }

    public void SetTarget(Vector3 target) {
        m_Target = target;
    }

    public void Emit(Vector3 emissionPosition, int emissionCount = 1, bool useBurst = false, bool useMultipleBursts = false, bool useEmissionCurve = false) {
        emissionCount = Mathf.Clamp(emissionCount, 0, m_ParticleSystem.main.maxParticles);
        m_SteerDelayRatio = Mathf.Clamp01(ABSORB_RATIO);
        m_ParticleLerpRatio = new float[m_ParticleSystem.main.maxParticles];
        m_InitialParticleVelocities = new Dictionary<uint, Vector2>();
        m_InitialParticlePositions = new Dictionary<uint, Vector2>();
        m_ParticleOffsetFactor = new Dictionary<uint, Vector2>();

        transform.position = emissionPosition;
        if (useBurst || useMultipleBursts || useEmissionCurve) {
            // The burst and curve modes clear live particles and stop the system before
            // reprogramming emission, then Play; the plain mode below adds particles on top of any
            // already alive.
            m_ParticleSystem.Clear();
            m_ParticleSystem.Stop();
            var emission = m_ParticleSystem.emission;
            if (useMultipleBursts) {
                SetMultiBurst(emission, emissionCount);
            } else if (useEmissionCurve) {
                SetBurstCurve(emission, emissionCount);
            } else {
                emission.SetBursts(new ParticleSystem.Burst[1]);
                // Emits one particle per cycle, emissionCount times, spaced so emission spans the
                // duration minus the longest start lifetime: duration 3, lifetime 1 and count 4
                // give an interval of 0.5, emitting at 0, 0.5, 1 and 1.5.
                emission.SetBurst(0, new ParticleSystem.Burst(0, (short)1, (short)1, emissionCount,
                    (m_ParticleSystem.main.duration - m_ParticleSystem.main.startLifetime.constantMax) / (emissionCount)));
            }
            m_ParticleSystem.Play();
        } else {
            m_ParticleSystem.Emit(emissionCount);
        }

        m_IsDoneStearing = false;
        m_IsDoneAbsorbing = false;

        if (m_DeactivateOnComplete) {
            this.gameObject.SetActive(true);
        }

        m_IsPlayingEffect = true;
        m_HasStartedEmission = false;
    }

    public void Reset() {
        m_ParticleSystem.Stop();
        m_OnSingleParticleAbsorbed = null;
        m_OnFirstParticleTargetReached = null;
        m_OnAllParticlesAbsorbed = null;
        m_Parameters = null;
        if (m_CurrentParticleSeeds != null) {
            m_CurrentParticleSeeds.Clear();
        }
        if (m_PreviousParticleSeeds != null) {
            m_PreviousParticleSeeds.Clear();
        }
    }

    float QuadInOutInterpolation(float startValue, float endValue, float currentValue) {
        // Quadratic ease-in-out over a progress in 0..1: the first half is a rising parabola and
        // the second its mirror, meeting at 0.5 at the midpoint.
        currentValue /= .5f;
        endValue -= startValue;
        if (currentValue < 1) {
            return endValue / 2 * currentValue * currentValue + startValue;
        }

        currentValue--;
        return -endValue / 2 * (currentValue * (currentValue - 2) - 1) + startValue;
    }

    private void SetMultiBurst(ParticleSystem.EmissionModule emission, int emissionCount) {
        var bursts = new ParticleSystem.Burst[emission.burstCount];
        emission.GetBursts(bursts);

        float burstCount = 0;
        int totalParticles = emissionCount;

        ParticleSystem.MinMaxCurve minMaxCurve;
        minMaxCurve = new ParticleSystem.MinMaxCurve();
        // m_BaseBurst is indexed in step with the current bursts, so it needs at least as many
        // entries.
        for (int i = 0; i < bursts.Length; i++) {
            if (totalParticles > 0) {
                // Each burst gets its rounded-up share, and the burst that overshoots is trimmed
                // so the sum equals emissionCount. Base counts 3 and 1 with a count of 10 give
                // ceil(7.5)=8, then ceil(2.5)=3, trimmed by the overshoot of 1 to 2. Bursts after
                // the count is used up get 0.
                burstCount = Mathf.Ceil(m_BaseBurst[i].count.constant / m_TotalBurstCount * emissionCount);
                totalParticles -= (int)burstCount;
                if (totalParticles < 0) {
                    burstCount += totalParticles;
                }
            } else {
                burstCount = 0;
            }
            minMaxCurve = new ParticleSystem.MinMaxCurve(burstCount);
            bursts[i].count = minMaxCurve;
        }
        emission.SetBursts(bursts);
    }

    private void SetBurstCurve(ParticleSystem.EmissionModule emission, int emissionCount) {
        // The existing rate curve is kept and emissionCount becomes its multiplier, so the rate at
        // each moment is the curve's value times the count.
        emission.rateOverTime = new ParticleSystem.MinMaxCurve(emissionCount, emission.rateOverTime.curve);
    }
}
