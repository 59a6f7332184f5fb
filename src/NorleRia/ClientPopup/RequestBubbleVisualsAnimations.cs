using System;
using NorleRia.Utilities;
using UnityEngine;

namespace NorleRia.ClientPopup
{
	/// <summary>
	/// The animations of a request bubble: its intro fades the narrative in and then tells the
	/// bubble it is displayed; its Go intro fades the play button in, dimmed when locked.
	/// </summary>
	public class RequestBubbleVisualsAnimations : MonoBehaviour
	{
		private const float LOCKED_ALPHA = 0.5f;

		[SerializeField]
		private AssetFadeUtility m_NarrativeFade;
		[SerializeField]
		private AssetFadeUtility m_GoFade;

		private Action m_OnIntroDone;
		private bool m_IsLocked;

		/// <summary>
		/// A selected bubble starts shown, any other hidden until its intro.
		/// </summary>
		public void Initialize(bool isSelected, Action onIntroDone, bool isLocked)
		{
			m_OnIntroDone = onIntroDone;
			m_IsLocked = isLocked;
			m_NarrativeFade.SetAlpha(isSelected ? 1f : 0f);
			m_GoFade.SetAlpha(isSelected ? GoAlpha : 0f);
		}

		public void PlayIntro()
		{
			m_GoFade.SetAlpha(0f);
			m_NarrativeFade.FadeTo(1f, m_OnIntroDone);
		}

		public void PlayGoIntro()
		{
			m_GoFade.FadeTo(GoAlpha, null);
		}

		private float GoAlpha
		{
			get { return m_IsLocked ? LOCKED_ALPHA : 1f; }
		}
	}
}
