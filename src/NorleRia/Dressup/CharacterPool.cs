/*
 * Keeps reusable Character instances under one persistent offscreen object and lets callers pin an
 * instance to a string id. Awake starts an asynchronous load of the character prefab, and
 * CreateInstance clones it whenever the generic pool needs a new instance. LoadCharacterImmediate
 * can cut that load short and load synchronously instead. Get(id) returns the instance saved for
 * that id, or takes one from the pool and records it. Release forgets the id and hands the
 * instance back to the pool, hidden and reset.
 */
using System.Collections.Generic;
using UnityEngine;
using TelraTia.Extensions;
using System.Collections;
using TelraTia.Patterns.Pooling.Generic;

namespace NorleRia.Dressup
{
	public class CharacterPool : MonoBehaviour
	{
		#region Constants

		private const string PATH_TO_CHARACTER_PREFAB = "Prefabs/CharacterPrefab";
		private const string RESOURCE_PATH_STICKER_POOL = "Prefabs/Character/StickerMaskPool";		

		private static readonly Vector3 OFFSCREEN_POSITION = new Vector3(0, -5000, 0);
		#endregion

		#region Private Variables
		Pool<Character> m_CharacterPool;
		/// <summary>
		/// Maps caller ids to the instances handed out for them; an entry lasts until Release
		/// removes it or Get finds its part cache gone.
		/// </summary>
		Dictionary<string, Character> m_SavedCharacters = new Dictionary<string, Character>();
		bool m_IsPrefabLoaded;
		GameObject m_CharacterTemplate;
		StoppableCoroutine m_LoadCoroutine;
		#endregion

		#region Properties
		public bool IsPrefabLoaded { get { return m_IsPrefabLoaded; } }
		public GameObject CharacterTemplate { get { return m_CharacterTemplate; } set { m_CharacterTemplate = value; } }
		#endregion

		#region Monobehaviour Events
		void Awake()
		{
			DontDestroyOnLoad(gameObject);
			transform.position = OFFSCREEN_POSITION;

			//We want to load the sticker mask pool and instantiate it here, as this object is created immediately
			//and never destroyed.
			var stickerPoolGo = Resources.Load<GameObject>(RESOURCE_PATH_STICKER_POOL);
			if (stickerPoolGo != null)
			{
				// The sticker mask pool is cloned as a child, so it shares this object's
				// persistence; if the resource is absent this step is skipped.
				Instantiate(stickerPoolGo, transform, false);
			}

			m_CharacterPool = new Pool<Character>(CreateInstance);
			LoadCharacterPrefab();
		}
		#endregion

		public bool HasIDSaved(string Id)
		{
			return string.IsNullOrEmpty(Id) ? false : m_SavedCharacters.ContainsKey(Id);
		}

		public Character Get(string Id)
		{
			if(m_SavedCharacters == null)
			{
				m_SavedCharacters = new Dictionary<string, Character>();
			}

			// A saved instance is reused only while its PartCache is set; otherwise the entry is
			// dropped and a fresh instance is saved under the same id. A null or empty id always
			// gets a new, unrecorded instance.
			if (!string.IsNullOrEmpty(Id) && m_SavedCharacters.ContainsKey(Id))
			{
				if (m_SavedCharacters[Id].PartCache != null)
				{
					m_SavedCharacters[Id].PartCache.LandanoAnimator.ToggleRoot(true);
					return m_SavedCharacters[Id];
				}
				else
				{
					Debug.Log("Part cache is null. Creating a new character.");
					m_SavedCharacters.Remove(Id);
				}				
			}

			var character = Get();
			if (!string.IsNullOrEmpty(Id))
			{
				m_SavedCharacters.Add(Id, character);
			}
			return character;
		}

		public Character Get()
		{
			var character = m_CharacterPool.Get();
			character.PartCache.LandanoAnimator.ToggleRoot(true);
			return character;
		}

		public void ResetCharacterTransform(string id, bool reParent = false, bool turnOff = false, bool adjustTransform = true)
		{
			if (m_SavedCharacters.ContainsKey(id))
			{
				if (m_SavedCharacters[id] != null)
				{
					if (reParent)
					{
						m_SavedCharacters[id].transform.parent = transform;
					}
					if (adjustTransform)
					{
						m_SavedCharacters[id].transform.localScale = Vector3.one;
						m_SavedCharacters[id].transform.localPosition = Vector3.zero;
						m_SavedCharacters[id].transform.localRotation = Quaternion.identity;
					}
					if (turnOff)
					{
						m_SavedCharacters[id].PartCache.LandanoAnimator.ToggleRoot(false);
					}
				}
			}
		}

		public void Release(Character character)
		{
			var key = string.Empty;
			// Finds the id by a linear search over the saved entries; an instance taken without an
			// id has no entry and is simply returned to the pool.
			foreach (var pair in m_SavedCharacters)
			{
				if (character == pair.Value)
				{
					key = pair.Key;
					break;
				}
			}

			if (!string.IsNullOrEmpty(key))
			{
				m_SavedCharacters.Remove(key);
			}

			// The instance is reset, parented back under the pool and hidden before the pool can
			// hand it out again; Get shows it again with ToggleRoot(true).
			character.transform.localScale = Vector3.one;
			character.transform.localPosition = Vector3.zero;
			character.transform.localRotation = Quaternion.identity;
			character.transform.SetParent(transform);
			character.PartCache.LandanoAnimator.ToggleRoot(false);
			m_CharacterPool.Release(character);
		}

		public void LoadCharacterImmediate()
		{
			// Does nothing once loading has finished or if no load was started; otherwise it stops
			// the coroutine and loads the same prefab synchronously.
			if (m_LoadCoroutine != null && !m_IsPrefabLoaded)
			{
				m_LoadCoroutine.Stop();
				m_CharacterTemplate = Resources.Load(PATH_TO_CHARACTER_PREFAB, typeof(GameObject)) as GameObject;
				m_IsPrefabLoaded = true;
			}
		}

		private void LoadCharacterPrefab()
		{
			m_LoadCoroutine = new StoppableCoroutine(this, LoadCharacterAsync());
		}

		private IEnumerator LoadCharacterAsync()
		{
			var loadingCharacter = Resources.LoadAsync(PATH_TO_CHARACTER_PREFAB, typeof(GameObject));
			// Waits one frame at a time until the request completes; m_IsPrefabLoaded stays false
			// until the template is stored.
			while (!loadingCharacter.isDone)
			{
				yield return null;
			}
			m_CharacterTemplate = ((GameObject)loadingCharacter.asset);
			m_IsPrefabLoaded = true;
		}

		private Character CreateInstance()
		{
			GameObject go = null;

			// Clones are made at the origin and parented under the pool, which sits offscreen.
			if (m_CharacterTemplate != null)
			{
				go = Instantiate(m_CharacterTemplate, Vector3.zero, Quaternion.identity);
			}
			else
			{
				go = new GameObject();
			}
			go.transform.parent = transform;
			return go.GetComponent<Character>();
		}
	}
}
