/*
 * Plays the new-client reveal: a timeline, a texture scroll on one renderer, a sound effect, and
 * the in-game music once that effect ends. Initialize parks everything at its start and hides it.
 * PlayAnimation shows the assets and starts every part. Update then drives the scroll for the
 * timeline's duration, fires the caller's callback and hides the assets again.
 */
using UnityEngine;
using UnityEngine.Playables;

namespace NorleRia.Boutique
{
	public class NewClientAnimation : MonoBehaviour 
	{
		System.Action			m_OnAnimationDone;

		[SerializeField]
		PlayableDirector		m_Timeline;

		[SerializeField]
		GameObject				m_AssetsRoots;

		[Header("Scolling Asset")]
		[SerializeField]
		Renderer 				m_ScrollingRenderer;

		[SerializeField]
		Vector2 				m_StartValues;
		[SerializeField]
		Vector2 				m_EndValues;

		float					m_CurrentTime;
		float					m_TargetTime;

		bool					m_IsAnimating;

		[Header("Audio")]
		[SerializeField]
		AudioClip				m_NewClientSFX;

		Timer 					m_InGameMusicTimer = new Timer(0f, false);	

		// Update is called once per frame
		void Update () 
		{
			if(m_IsAnimating)
			{
				m_CurrentTime+= Time.deltaTime;

				// The offset moves linearly over the timeline length; with a 2 s timeline, 0.5 s
				// in puts it a quarter of the way from start to end.
				m_ScrollingRenderer.material.mainTextureOffset = Vector2.Lerp(m_StartValues, m_EndValues, Mathf.Clamp01(m_CurrentTime / m_TargetTime));

				if(m_CurrentTime >= m_TargetTime)
				{
					m_IsAnimating = false;
					OnAnimationDone();
				}
			}

			// Ticks every frame, even after the scroll has finished.
			m_InGameMusicTimer.Update();
		}

		public void Initialize()
		{
			m_ScrollingRenderer.material.mainTextureOffset = m_StartValues;
			m_Timeline.time = 0;
			m_Timeline.Evaluate();
			m_Timeline.Pause();
			ToggleVisuals(false);
		}

		public void PlayAnimation(System.Action onDone)
		{
			m_OnAnimationDone = onDone;

			m_Timeline.time = 0;
			m_Timeline.Play();
			m_CurrentTime = 0;

			m_TargetTime = (float)m_Timeline.duration;
			m_IsAnimating = true;
			AudioManager.Instance.PlaySFX(m_NewClientSFX);
			// The music waits for the length of the sound effect.
			m_InGameMusicTimer.StartTime = m_NewClientSFX.length;
			m_InGameMusicTimer.m_OnDone += PlayInGameMusic;
			m_InGameMusicTimer.Start();
			ToggleVisuals(true);
		}

		void PlayInGameMusic()
		{
			// Removes its own subscription, so the handler added by PlayAnimation fires once.
			m_InGameMusicTimer.m_OnDone -= PlayInGameMusic;
			AudioManager.Instance.PlayInGameMusic(false);
		}

		void OnAnimationDone()
		{
			if(m_OnAnimationDone != null)
			{
				m_OnAnimationDone();
			}
			// Cleared after firing, so a later completion cannot call it again.
			m_OnAnimationDone = null;
			ToggleVisuals(false);
		}

		void ToggleVisuals(bool on)
		{
			m_AssetsRoots.SetActive(on);
		}
	}
}
