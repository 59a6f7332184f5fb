using System.Collections.Generic;
using UnityEngine;

namespace NorleRia.Utilities.Particles
{
	/// <summary>
	/// One leg of the steered particles' path: the particles it holds are pulled toward its target
	/// with its steering acceleration, while their own velocity fades by the damping share each
	/// frame. A particle that would reach the target within the frame is put on it and leaves the
	/// subset.
	/// </summary>
	public class SteeredParticleSubset
	{
		#region Member Variables
		private Vector3 m_Target;
		private float m_Damping;
		private float m_SteeringAcceleration;
		private HashSet<uint> m_Particles = new HashSet<uint>();
		#endregion

		#region Public Methods
		/// <summary>
		/// Sets the leg's target, the share of a particle's velocity lost each frame and the
		/// acceleration toward the target; forgets the particles held before.
		/// </summary>
		public void Initialize(Vector3 target, float damping, float steeringAcceleration)
		{
			m_Target = target;
			m_Damping = damping;
			m_SteeringAcceleration = steeringAcceleration;
			m_Particles.Clear();
		}

		public void AddParticle(uint randomSeed)
		{
			m_Particles.Add(randomSeed);
		}

		/// <summary>
		/// Null when the particle is not in this subset; true while it is steered toward the
		/// target; false once it has reached it and left the subset.
		/// </summary>
		public bool? IsSteering(ref ParticleSystem.Particle particle)
		{
			if (!m_Particles.Contains(particle.randomSeed))
			{
				return null;
			}

			Vector3 toTarget = m_Target - particle.position;
			particle.velocity = particle.velocity * (1f - m_Damping) + toTarget.normalized * (m_SteeringAcceleration * Time.deltaTime);
			if (toTarget.magnitude <= particle.velocity.magnitude * Time.deltaTime)
			{
				particle.position = m_Target;
				particle.velocity = Vector3.zero;
				m_Particles.Remove(particle.randomSeed);
				return false;
			}
			return true;
		}
		#endregion
	}
}
