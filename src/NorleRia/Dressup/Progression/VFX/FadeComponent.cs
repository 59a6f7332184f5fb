using System;
using System.Collections.Generic;

using UnityEngine;

namespace NorleRia.Dressup.Progression.VFX
{
	/// <summary>
	/// Component that associate to set all sprites to the provided fade colors
	/// </summary>
	public class FadeComponent : RequirementFXComponent
	{
		#region Unity Inspector Variables
		/// <summary>
		/// Action to notify when done.
		/// </summary>
		private System.Action m_OnDone;

		/// <summary>
		/// The game color when at the start of the timer
		/// </summary>
		[UnityEngine.Serialization.FormerlySerializedAs("m_StartAlpha")]
		[SerializeField]
		private Color m_StartColor;

		/// <summary>
		/// The game color when at the end of the timer
		/// </summary>
		[UnityEngine.Serialization.FormerlySerializedAs("m_EndAlpha")]
		[SerializeField]
		private Color m_EndColor;

		/// <summary>
		/// The interpolation type to transition from start color to end color
		/// </summary>
		[SerializeField]
		private InterpolateValue.EaseType m_EasingType;

		/// <summary>
		/// List of sprites to affect
		/// </summary>
		[SerializeField]
		private List<AtlasSprite> m_Sprites = new List<AtlasSprite>();

		/// <summary>
		/// List of mesh renderers to affect
		/// </summary>
		[SerializeField]
		private List<MeshRenderer> m_Renderers = new List<MeshRenderer>();

		/// <summary>
		/// Whether the fade component should automatically set the start color
		/// when initialized
		/// </summary>
		[SerializeField]
		private bool m_InitWithStartColor = true;
		#endregion
		#region Public Methods
		void Update()
		{
			// The timer is advanced only from here, so the fade runs only while this component is
			// enabled.
			if (m_Timer != null)
			{
				m_Timer.Update();
			}
		}

		public override void Initialize()
		{
			if (m_Timer != null)
			{
				m_Timer.Stop();
			}

			// A fresh timer each time, so the update and done handlers are attached once to it
			// rather than piling up on an old one.
			m_Timer = new Timer(m_TotalTime, false);
			m_Timer.m_OnUpdate += OnTimerUpdate;
			m_Timer.m_OnDone += OnTimerDone;

			// When this is off, sprites keep their current colour until the first timer update.
			if (m_InitWithStartColor)
			{
				foreach (AtlasSprite sprite in m_Sprites)
				{
					sprite.color = m_StartColor;
					CheckForZeroAlpha(sprite);
				}
				foreach (MeshRenderer renderer in m_Renderers)
				{
					// Renderer.material gives each renderer its own material instance, so the fade
					// does not change other renderers sharing the original.
					renderer.material.color = m_StartColor;
					CheckForZeroAlpha(renderer);
				}
			}
		}

		public override void Play(System.Action onDone)
		{
			// Initialize runs before the callback is stored; it restarts the timer and reapplies
			// the start colour.
			Initialize();
			m_OnDone = onDone;
			m_Timer.Start();
		}

		public override void UpdateComponent()
		{
			// Do nothing
		}

		/// <summary>
		/// Only stored here; the colours take effect on the next Initialize or timer update.
		/// </summary>
		public void SetColors(Color startColor, Color endColor)
		{
			m_StartColor = startColor;
			m_EndColor = endColor;
		}
		#endregion
		#region Protected Methods
		/// <summary>
		/// Subclasses can override this to reshape the progress fed to the easing.
		/// </summary>
		protected virtual float GetRatio()
		{
			return m_Timer.Ratio;
		}

		protected virtual void OnTimerDone()
		{
			OnFadeDone();
		}
		#endregion
		#region Private Methods
		private void OnTimerUpdate()
		{
			float ratio = GetRatio();
			ratio = InterpolateValue.GetValue(m_EasingType, ratio, 1, 0); //Reverse the interpolation
			foreach (AtlasSprite sprite in m_Sprites)
			{
				sprite.color = Color.Lerp(m_StartColor, m_EndColor, ratio);
				CheckForZeroAlpha(sprite);
			}
			foreach (MeshRenderer renderer in m_Renderers)
			{
				renderer.material.color = Color.Lerp(m_StartColor, m_EndColor, ratio);
				CheckForZeroAlpha(renderer);
			}
		}

		/// <summary>
		/// Raises the timer.done event.
		/// </summary>
		private void OnFadeDone()
		{
			// Final update
			OnTimerUpdate();

			if (m_OnDone != null)
			{
				m_OnDone();
			}
		}

		/// <summary>
		/// Ensures the sprite is renderered once it starts fading in
		/// </summary>
		/// <param name="sprite">The sprite</param>
		private void CheckForZeroAlpha(AtlasSprite sprite)
		{
			// Use MeshRenderer property here to disable memory allocation from Graphic.enabled
			bool isNotTransparent = sprite.color.a > 0;
			sprite.MeshRenderer.enabled = isNotTransparent;
		}

		/// <summary>
		/// Ensures the mesh renderer is renderered once it starts fading in
		/// </summary>
		/// <param name="renderer">The meshrenderer</param>
		private void CheckForZeroAlpha(MeshRenderer renderer)
		{
			// Exactly zero alpha hides the renderer, and any positive alpha shows it.
			bool isNotTransparent = renderer.material.color.a > 0;
			renderer.enabled = isNotTransparent;
		}
		#endregion
	}
}
