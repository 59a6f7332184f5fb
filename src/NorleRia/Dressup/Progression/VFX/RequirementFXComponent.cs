using System;
using UnityEngine;

namespace NorleRia.Dressup.Progression.VFX
{
	/// <summary>
	/// One timed step of a VFXController's effect.
	/// </summary>
	public abstract class RequirementFXComponent : MonoBehaviour
	{
		#region Unity Inspector Variables
		/// <summary>
		/// Length of the step in seconds.
		/// </summary>
		[SerializeField]
		protected float m_TotalTime = 0.3f;
		#endregion

		#region Members
		/// <summary>
		/// The timer of the step while it plays.
		/// </summary>
		protected Timer m_Timer;
		#endregion

		#region Public Methods
		/// <summary>
		/// Puts the step back at its start.
		/// </summary>
		public abstract void Initialize();

		/// <summary>
		/// Plays the step; onDone is called at its end.
		/// </summary>
		public abstract void Play(Action onDone);

		/// <summary>
		/// Called by the controller every frame.
		/// </summary>
		public abstract void UpdateComponent();

		/// <summary>
		/// Brings the step to its end at once, playing it first if it isn't playing.
		/// </summary>
		public void Skip()
		{
			if (m_Timer == null || !m_Timer.IsStarted)
			{
				Play(null);
			}
			// A timer of no length ends on its next tick.
			m_Timer.StartTime = 0f;
			m_Timer.Update();
		}
		#endregion
	}
}
