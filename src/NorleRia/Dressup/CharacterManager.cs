/*
 * Singleton front for character access that creates a CharacterPool on its own GameObject and
 * forwards lookups, resets and releases to it.
 */
using TelraTia;
using UnityEngine;

namespace NorleRia.Dressup
{
	public class CharacterManager : Singleton<CharacterManager>
	{
		static readonly Vector3 OFFSCREEN_POSITION = new Vector3(-10000, 10000, 0);
		CharacterPool m_CharacterPool;

		protected override void Initialize()
		{
			var poolGo = new GameObject();
			poolGo.name = "CharacterPool";
			m_CharacterPool = poolGo.AddComponent<CharacterPool>();
			// This is set after AddComponent has already run the pool's Awake, so it replaces the
			// position the pool gave itself.
			m_CharacterPool.transform.position = OFFSCREEN_POSITION;
		}

		public Character GetCharacter(string Id)
		{
			if (!m_CharacterPool.IsPrefabLoaded)
			{
				// A request made before the async prefab load finishes is logged, then forced into
				// a synchronous load so the pool has a template to clone.
				TelraTia.Debug.LogError("Atttempted to request Character before it finished loading");
				m_CharacterPool.LoadCharacterImmediate();
			}
			return m_CharacterPool.Get(Id);
		}

		/// <summary>
		/// Whether a character is kept for this id.
		/// </summary>
		public bool HasCharacter(string id)
		{
			return m_CharacterPool.HasIDSaved(id);
		}

		public void ResetCharacterTransform(string id, bool reParent = false, bool turnOff = false, bool adjustTransform = true)
		{
			if (m_CharacterPool.gameObject != null)
			{
				m_CharacterPool.ResetCharacterTransform(id, reParent, turnOff, adjustTransform);
			}
		}

		public void ReleaseCharacter(Character character)
		{
			// Animation is stopped before the character goes back to the pool.
			character.AnimationComponent.Stop();
			m_CharacterPool.Release(character);
		}
	}
}
