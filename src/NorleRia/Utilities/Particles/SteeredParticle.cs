using System;
using System.Collections.Generic;
using UnityEngine;

namespace NorleRia.Utilities.Particles
{
	/// <summary>
	/// See SteeredParticles component. Manages steering particles to target position.
	/// </summary>
	public class SteeredParticle
	{
		#region Constants
		/// <summary>
		/// Steering starts once remaining lifetime falls to 80% of start lifetime, i.e. after 20%
		/// of the particle's life. InitializeSteeringSubsets turns this into a delay of 0.2.
		/// </summary>
		private const float STEER_LT_RATIO_DELAY = 0.8f;

		/// <summary>
		/// Threshold tells skip ahead particle is not moving.
		/// </summary>
        private const int THRESHOLD = 0;

		/// <summary>
		/// Vertical offset for emitter anchor.
		/// </summary>
		private const float VERTICAL_OFFSET = -400f;

		/// <summary>
		/// Rows are stored boxed and unboxed with exact casts, so entries must stay Vector3, float,
		/// float; writing 1 instead of 1f would throw. Row 0 is placed relative to the target and
		/// row 1 relative to the origin.
		/// </summary>
		private static readonly object[,] SUBSET_INFO =
		{
			{
				Vector3.zero,	 	//Offset
				1f, //Velocity
				(60.0f * 60.0f)		//Steering acceleration
			},
			{
				new Vector3(100, 180, 0),   //Offset
				0.4f, //Velocity
				200.0f * 200.0f  	//Steering acceleration
			}
		};
		#endregion

		#region Member Variables
		private ParticleSystem m_Effect;

		private Vector3 m_Target;
		private Vector3 m_Origin;
		private float m_SteeringLifetimeRatio;

		private Action m_OnTargetReached;
		private bool m_HasReachedTarget;

		private int m_ParticleCount;
		private ParticleSystem.Particle[] m_Particles;
		private SteeredParticleSubset[] m_SteeringSubsets;

		private HashSet<uint> m_AllParticles = new HashSet<uint>();
		#endregion

		#region Constructors
		/// <summary>
		/// Initializes a new instance of the <see cref="NorleRia.Utilities.Particles.SteeredParticle"/> class.
		/// </summary>
		/// <param name="effect">Effect.</param>
		/// <param name="anchor">Anchor target.</param>
		/// <param name="onTargetReached">On target reached callback.</param>
		/// <param name="steeringLifetimeRatio">Percentage of lifetime left for steering to occur.</param>
		public SteeredParticle(ParticleSystem effect, Transform anchor, Action onTargetReached, float steeringLifetimeRatio = STEER_LT_RATIO_DELAY)
		{
			// The target position is copied once; moving the anchor later does not move it.
			m_Target = anchor.position;
			m_Effect = effect;
			m_Effect.transform.parent = anchor;
			// Buffer sized to the system's maximum so GetParticles can return every live particle.
			m_Particles = new ParticleSystem.Particle[m_Effect.main.maxParticles];
			m_OnTargetReached = onTargetReached;
			m_SteeringLifetimeRatio = steeringLifetimeRatio;
			
			// Initialize steering subsets
			m_SteeringSubsets = new SteeredParticleSubset[SUBSET_INFO.GetLength(0)];
			for (int i=0; i<m_SteeringSubsets.Length; i++)
			{
				m_SteeringSubsets[i] = new SteeredParticleSubset();
			}
		}
		#endregion

		#region Public Methods
		/// <summary>
		/// Initialize the specified index and origin.
		/// </summary>
		/// <param name="index">Initialization index. Used in origin and path calculation.</param>
		/// <param name="origin">Origin.</param>
		public void Initialize(int index, Vector3 origin)
		{
			m_Origin = origin;
			// The origin takes the target's depth so paths stay in one plane.
			m_Origin.z = m_Target.z;
			m_Effect.transform.position = m_Origin;
			m_Effect.Play(true);
			m_HasReachedTarget = false;
			// Ids from a previous run are forgotten, so matching seeds start again in the last
			// subset.
			m_AllParticles.Clear();
			InitializeSteeringSubsets(index);
		}

		/// <summary>
		/// Is the particle system in steering phase.
		/// </summary>
		public bool IsSteering()
		{
			// Do not wait for early remove, it will never fire target reached event
			m_ParticleCount = m_Effect.GetParticles(m_Particles);
            // Once emission has stopped and no particles remain, the callback fires if no particle
            // reached the target earlier, for example after Stop.
            if (!m_Effect.isEmitting && m_ParticleCount == 0)
			{
				if (!m_HasReachedTarget && m_OnTargetReached != null)
				{
					m_OnTargetReached();
					m_HasReachedTarget = true;
				}
				return false;
			}

			int index;
			int subsetIndex;
			bool? result = null;
			for(index = 0; index < m_ParticleCount; index++)
			{
				// If we have never seen this particle, steer it in the last subset
				if (!m_AllParticles.Contains(m_Particles[index].randomSeed))
				{
					m_AllParticles.Add(m_Particles[index].randomSeed);
                    // New particles start in the last subset. Each time a subset reports false
                    // they move down one subset, ending in subset 0.
                    m_SteeringSubsets[m_SteeringSubsets.Length-1].AddParticle(m_Particles[index].randomSeed);
				}

				// No need to check before time elapsed is past lifetime ratio
                if ((m_Particles[index].remainingLifetime/m_Particles[index].startLifetime) > m_SteeringLifetimeRatio)
                {
                    // A particle with start lifetime 2 and 1.8 remaining has ratio 0.9 and is left
                    // alone; at 1.5 remaining (0.75) it is steered.
                    continue;
                }

                // Loop over subsets
                for (subsetIndex = 0; subsetIndex < m_SteeringSubsets.Length; subsetIndex++)
				{
					// And see if given particle is one of the steered ones
					result = m_SteeringSubsets[subsetIndex].IsSteering(ref m_Particles[index]);
					if (result != null)
					{
						// If particle is not steered in this subset, might be steered in next one
						if (result == false && subsetIndex > 0)
						{
                            m_SteeringSubsets[subsetIndex - 1].AddParticle(m_Particles[index].randomSeed);
						}
						break;
					}
				}

				// If still null, particle was not steered, it has reached target
				if (result == null)
				{
					// Kill this particle to avoid duplicate target reached events
					// This can occur when the particle is deleted by the system by m_Effect.Stop()
		            m_Particles[index].remainingLifetime = 0;

					// Only the first arrival fires the callback, until Initialize resets the flag.
					if (!m_HasReachedTarget && m_OnTargetReached != null)
					{
						m_OnTargetReached();
						m_HasReachedTarget = true;
					}
				}
			}

			// Apply updates
			m_Effect.SetParticles(m_Particles, m_ParticleCount);

			return true;
		}

		/// <summary>
		/// Stop the current particle.
		/// </summary>
		public void Stop()
		{
			// Clears live particles at once, so the next IsSteering call takes the empty path.
			m_Effect.Stop(true, ParticleSystemStopBehavior.StopEmittingAndClear);
		}
		#endregion

		#region Private Methods
		/// <summary>
		/// Initialize steering subsets.
		/// </summary>
		/// <param name="index">Index.</param>
		private void InitializeSteeringSubsets(int index)
		{
			float delay = 1f-m_SteeringLifetimeRatio;
			for (int i = 0; i < m_SteeringSubsets.Length; i++)
			{
				Vector3 offset = (Vector3)SUBSET_INFO[i, 0];

				// spawn the proximity particles near the origin
				if (i == 1)
					offset.y += VERTICAL_OFFSET * index;

				// With index 2, row 1 aims at origin + (100, 180 - 800, 0) = origin + (100, -620,
				// 0). With the default ratio, the second argument is 0.2 × 1 for row 0 and 0.2 ×
				// 0.4 = 0.08 for row 1.
				m_SteeringSubsets[i].Initialize((i > 0 ? m_Origin : m_Target) + offset, delay * (float)SUBSET_INFO[i, 1], (float)SUBSET_INFO[i, 2]);
			}
		}
		#endregion
	}
}
