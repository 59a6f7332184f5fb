using System;
using System.Collections.Generic;
using UnityEngine;

namespace NorleRia.Dressup.Progression.VFX
{
	/// <summary>
	/// Plays an effect made of the RequirementFXComponents on this object and its children, one
	/// after the other.
	/// </summary>
	public class VFXController : MonoBehaviour
	{
		#region Members
		/// <summary>
		/// The steps of the effect, in hierarchy order.
		/// </summary>
		private List<RequirementFXComponent> m_Components = new List<RequirementFXComponent>();

		/// <summary>
		/// The step playing, or -1.
		/// </summary>
		private int m_Index = -1;

		/// <summary>
		/// Called when the last step is done.
		/// </summary>
		private Action m_OnDone;
		#endregion

		#region Unity Methods
		private void Awake()
		{
			GetComponentsInChildren<RequirementFXComponent>(true, m_Components);
		}

		private void Update()
		{
			if (m_Index >= 0)
			{
				m_Components[m_Index].UpdateComponent();
			}
		}
		#endregion

		#region Public Methods
		/// <summary>
		/// Stops the effect and puts every step back at its start.
		/// </summary>
		public void Initialize()
		{
			m_Index = -1;
			m_OnDone = null;
			foreach (RequirementFXComponent component in m_Components)
			{
				component.Initialize();
			}
		}

		/// <summary>
		/// Plays the steps in turn; onDone is called after the last.
		/// </summary>
		public void PlayEffect(Action onDone = null)
		{
			m_OnDone = onDone;
			m_Index = -1;
			PlayNext();
		}

		/// <summary>
		/// Brings every step to its end at once.
		/// </summary>
		public void SkipVFX()
		{
			if (m_Index < 0)
			{
				PlayEffect();
			}
			// Each skipped step ends, which plays the next, until the last.
			for (int i = 0; i < m_Components.Count && m_Index >= 0; i++)
			{
				m_Components[m_Index].Skip();
			}
		}
		#endregion

		#region Private Methods
		private void PlayNext()
		{
			m_Index++;
			if (m_Index < m_Components.Count)
			{
				m_Components[m_Index].Play(PlayNext);
				return;
			}
			m_Index = -1;
			Action onDone = m_OnDone;
			m_OnDone = null;
			if (onDone != null)
			{
				onDone();
			}
		}
		#endregion
	}
}
