/*
 * Holds one character's cached parts (clothing anchors, body feature variations, coloured
 * greyscale pieces and underwear), what it currently wears, its decoration sprites and the assets
 * those use. Initialize fills the caches and hands the part transforms to each pattern group;
 * ClearCache destroys anchor sprites and nulls the caches again. Clothing is kept as one
 * ClothingData per category, and decoration sprites are recycled through a pool that
 * RemoveDecorations refills and GetAvailableDecoSprite drains. CharacterGeneration reads
 * BodyFeatureCache, ColouredPartsCache and CharacterData through the properties here and writes
 * the chosen parts, colours and scale back into CharacterData. On destroy, decoration and clothing
 * assets are released through AssetLoader before CharacterDressUp is told.
 */
#region USING DIRECTIVES

using NorleRia.Dressup.Clothing;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using System;

#endregion // USING DIRECTIVES

namespace NorleRia.Dressup.Body
{
	public class CharacterPartCache : MonoBehaviour
	{
		private const string DECORATION_PREFAB_PATH = "Prefabs/AssetLoader/SpritePrefab";

		public const string SHADOW_CIRCLE = "V01";
		public const string SHADOW_LEGS = "V02";

		[SerializeField]
		protected ClothingTypeDataDictionary m_ClothingCache;
		[SerializeField]
		protected BodyFeatureDataDictionary m_BodyFeatureCache;
		[SerializeField]
		protected ColouredPartsDictionary m_ColouredPartsCache;
		[SerializeField]
		protected UnderwearDataDictionary m_UnderwearCache;

		[SerializeField]
		protected Transform m_ResizablePart;
		[SerializeField]
		protected GameObject m_ColliderTemplateAnchor;
		[SerializeField]
		protected List<Transform> m_AllTransformCache;
		[SerializeField]
		protected List<AtlasSprite> m_DecorationPool = new List<AtlasSprite>();	
		[SerializeField]
		protected Transform m_DecorationPoolParent;
		[SerializeField]
		protected List<AtlasSpritePatternFold> m_PatternGroups = new List<AtlasSpritePatternFold>();
		[SerializeField]
		protected TelraTia.LandanoAnimations.LandanoAnimator m_LandanoAnimator;

		[SerializeField]
		protected bool m_ShouldHideSkin = true;

		/// <summary>
		/// Holds at most one entry per category, because AddClothing removes any existing entry
		/// before adding.
		/// </summary>
		protected Dictionary<eClothingCategory, ClothingData> m_CharacterClothing = new Dictionary<eClothingCategory, ClothingData>();

		protected Dictionary<eClothingCategory, List<AtlasSprite>> m_CharacterDecorations = new Dictionary<eClothingCategory, List<AtlasSprite>>();

		/// <summary>
		/// CharacterGeneration stores the chosen BodyParts, BodyColours and BodyScale here, and
		/// RefreshCharacter replays them onto the visible parts.
		/// </summary>
		protected CharacterData m_CharacterData = new CharacterData();

		protected Dictionary<eClothingCategory, Texture2D> m_DecoMasks = new Dictionary<eClothingCategory, Texture2D>();

		/// <summary>
		/// Set by CheckIfWearingDress and cleared only by RemoveClothing(DRESS) or
		/// RemoveAllClothing.
		/// </summary>
		private bool m_IsWearingDress;

		/// <summary>
		/// Written by CharacterGeneration.ChangeBodyPartVariation whenever the part key is "HS".
		/// </summary>
		private string m_HairVariation;

		// PROPERTIES

		public ClothingTypeDataDictionary ClothingCache
		{
			get { return m_ClothingCache; }
		}

		public BodyFeatureDataDictionary BodyFeatureCache
		{
			get { return m_BodyFeatureCache; }
		}

		public ColouredPartsDictionary ColouredPartsCache
		{
			get { return m_ColouredPartsCache; }
		}

		public UnderwearDataDictionary UnderwearCache
		{
			get { return m_UnderwearCache; }
		}

		public Dictionary<eClothingCategory, ClothingData> CharacterClothing
		{
			get
			{
				return m_CharacterClothing;
			}

			set
			{
				m_CharacterClothing = value;
			}
		}

		public Transform ResizablePart
		{
			get { return m_ResizablePart; }
		}

		public GameObject ColliderTemplateAnchor
		{
			get { return m_ColliderTemplateAnchor; }
		}

		public List<Transform> TransformCache
		{
			get { return m_AllTransformCache; }
		}

		public CharacterData CharacterData
		{
			get { return m_CharacterData; }
			// Replaces the whole record without touching the visible parts;
			// CharacterGeneration.RefreshCharacter applies its stored parts, colours and scale.
			set
			{
				m_CharacterData = value;
			}
		}

		public Dictionary<eClothingCategory, Texture2D> DecoMasks
		{
			get { return m_DecoMasks; }
		}

		public bool ShouldHideSkin
		{
			get { return m_ShouldHideSkin; }
			set
			{
				m_ShouldHideSkin = value;
			}
		}

		public bool IsWearingDress
		{
			get { return m_IsWearingDress; }
		}

		public string HairVariation
		{
			get { return m_HairVariation; }
			set { m_HairVariation = value; }
		}

		public TelraTia.LandanoAnimations.LandanoAnimator LandanoAnimator
		{
			get { return m_LandanoAnimator; }
		}

		public Dictionary<eClothingCategory, List<AtlasSprite>> CharacterDecorations
		{
			get { return m_CharacterDecorations; }
		}

		// METHODS

		private void LateUpdate()
		{
			// Runs after every Update each frame, so pattern positions follow any movement made
			// during Update.
			for(int i = 0; i < m_PatternGroups.Count; i++)
			{
				m_PatternGroups[i].UpdatePatternPositions();
			}
		}

		/// <summary>
		/// Decoration assets are released before clothing assets, and CharacterDressUp is only
		/// notified when it has an instance.
		/// </summary>
		private void OnDestroy()
		{
			CleanUpDecoAssets();
			CleanUpClothingAssets();

			if(!CharacterDressUp.IsInstanceNull)
			{
				CharacterDressUp.Instance.OnCharacterDestroyed(this);
			}
		}

		/// <summary>
		/// Pattern groups receive the part transforms here, so this must run before
		/// InitializePatternGroup or GetGroupedParts can rely on them.
		/// </summary>
		public void Initialize(ClothingTypeDataDictionary clothingCache, BodyFeatureDataDictionary bodyFeatureCache, ColouredPartsDictionary colouredPartsCache, UnderwearDataDictionary underwearCache, Transform resizablePart, Transform[] parts, TelraTia.LandanoAnimations.LandanoAnimator landanoAnimator)
		{
			m_ClothingCache = clothingCache;
			m_BodyFeatureCache = bodyFeatureCache;
			m_ColouredPartsCache = colouredPartsCache;
			m_UnderwearCache = underwearCache;

			m_ResizablePart = resizablePart;
			m_LandanoAnimator = landanoAnimator;

			for(int i = 0; i < m_PatternGroups.Count; i++)
			{
				m_PatternGroups[i].CacheParts(parts);
			}

			// GetComponentsInChildren includes this object's own transform but by default skips
			// inactive children, and anything added later is missing from ChangeCharacterLayer.
			m_AllTransformCache = GetComponentsInChildren<Transform>().ToList();
		}

		public void InitializePatternGroup(eClothingCategory type, Material sharedMaterial)
		{
			// Only the first group with a matching category is initialized; with no match the call
			// does nothing.
			AtlasSpritePatternFold found = m_PatternGroups.Find(x => x.ClothingType == type);

			if(found != null)
			{
				found.Initialize(sharedMaterial);
			}
		}

		/// <summary>
		/// After this the caches are null, so Initialize must run again before
		/// GetClothingAnchorSprite or another ClearCache reads m_ClothingCache.
		/// </summary>
		public void ClearCache()
		{
			foreach(eClothingCategory key in m_ClothingCache.Keys)
			{
				foreach(sClothingAnchorData anchor in m_ClothingCache[key].Anchors)
				{
					if(anchor.m_GreyscaleSprite != null)
					{
						// The filter and renderer are fetched before the sprite component is
						// destroyed, since they are reached through it.
						MeshFilter filter = anchor.m_GreyscaleSprite.GetComponent<MeshFilter>();
						MeshRenderer renderer = anchor.m_GreyscaleSprite.MeshRenderer;

						DestroyImmediate(anchor.m_GreyscaleSprite);
						DestroyImmediate(renderer);
						DestroyImmediate(filter);

						// Unlike the greyscale sprite, whose components are destroyed one by one,
						// the non-greyscale sprite loses its whole GameObject.
						DestroyImmediate(anchor.m_NonGreyscaleSprite.gameObject);
					}
				}
			}

			m_ClothingCache = null;
			m_BodyFeatureCache = null;
			m_ColouredPartsCache = null;
			m_UnderwearCache = null;

			m_ResizablePart = null;
			m_LandanoAnimator = null;

			for(int i = 0; i < m_PatternGroups.Count; i++)
			{
				m_PatternGroups[i].ClearCache();
			}

			m_AllTransformCache.Clear();
		}

		/// <summary>
		/// Returns the sprite of the first anchor whose m_Part equals part, or null when the
		/// category is not cached or no anchor matches.
		/// </summary>
		public AtlasSprite GetClothingAnchorSprite(eClothingCategory clothingType, int part, bool isGreyscale)
		{
			if(m_ClothingCache.ContainsKey(clothingType))
			{
				for(int i = 0; i < m_ClothingCache[clothingType].Anchors.Count; i++)
				{
					if(m_ClothingCache[clothingType].Anchors[i].m_Part == part)
					{
						AtlasSprite sprite;

						if(isGreyscale)
						{
							sprite = m_ClothingCache[clothingType].Anchors[i].m_GreyscaleSprite;
						}
						else
						{
							sprite = m_ClothingCache[clothingType].Anchors[i].m_NonGreyscaleSprite;
						}

						return sprite;
					}
				}
			}

			return null;
		}

		public void AddClothing(eClothingCategory type, ClothingData data)
		{
			// Removing first keeps Dictionary.Add from throwing on a category that is already
			// worn.
			RemoveClothing(type);

			m_CharacterClothing.Add(type, data);

			CheckIfWearingDress(type);
		}

		/// <summary>
		/// Returns true only when an entry for the category existed and was removed.
		/// </summary>
		public bool RemoveClothing(eClothingCategory type)
		{
			if(m_CharacterClothing.ContainsKey(type))
			{
				m_CharacterClothing.Remove(type);

				if(type == eClothingCategory.DRESS)
				{
					m_IsWearingDress = false;
				}

				return true;
			}

			return false;
		}

		public void RemoveAllClothing()
		{
			for(int i = 0; i < eClothingCategory.ALL.Count; i++)
			{
				RemoveClothing(eClothingCategory.ALL[i]);
			}

			// Reset again here even though removing DRESS in the loop already clears it.
			m_IsWearingDress = false;
		}		

		/// <summary>
		/// Takes the first pooled sprite, or instantiates the Resources prefab under the pool
		/// parent when the pool is empty; sprites come back to the pool through RemoveDecorations.
		/// </summary>
		public AtlasSprite GetAvailableDecoSprite()
		{
			AtlasSprite deco = null;

			if(m_DecorationPool.Count > 0)
			{
				deco = m_DecorationPool[0];
				m_DecorationPool.RemoveAt(0);
			}
			else
			{
				deco = Instantiate(Resources.Load<GameObject>(DECORATION_PREFAB_PATH), m_DecorationPoolParent).GetComponent<AtlasSprite>();
			}

			return deco;
		}

		public void AddDecoration(eClothingCategory type, AtlasSprite deco)
		{
			if(!m_CharacterDecorations.ContainsKey(type))
			{
				m_CharacterDecorations.Add(type, new List<AtlasSprite>());
			}

			m_CharacterDecorations[type].Add(deco);
		}

		/// <summary>
		/// A null pool only logs a warning; the decorations are still stripped, pooled and
		/// released, just without removing their stencil targets.
		/// </summary>
		public void RemoveDecorations(eClothingCategory type, StickerMaskPool stickerMaskPool)
		{
			if(stickerMaskPool == null)
			{
				Debug.LogWarning("Sticker Mask Pool is null!");
			}

			AtlasSprite deco = null;

			if(m_CharacterDecorations.ContainsKey(type))
			{
				for(int i = 0; i < m_CharacterDecorations[type].Count; i++)
				{
					deco = m_CharacterDecorations[type][i];

					// remove mask texture
					deco.MeshRenderer.material.SetTexture("_MaskTex", null);

					// remove this mesh renderer from the stencil pool
					if(stickerMaskPool != null)
					{
						stickerMaskPool.RemoveStickerTarget(deco.transform);
					}

					// Each sprite is cleared of its mask, materials and atlas before going back to
					// the pool, so a reused sprite starts empty.
					deco.MeshRenderer.materials = new Material[0];

					deco.Unload(false);

					// return it to the pool
					deco.transform.parent = m_DecorationPoolParent;

					m_DecorationPool.Add(m_CharacterDecorations[type][i]);

					AssetLoader.Instance.ReleaseAsset(deco.AtlasData);
				}

				// The whole category is dropped, so a later AddDecoration for it starts a fresh
				// list.
				m_CharacterDecorations.Remove(type);
			}
		}

		/// <summary>
		/// Returns null when the part has no AtlasSprite or no pattern group exists for the
		/// category.
		/// </summary>
		public AtlasSprite[] GetGroupedParts(eClothingCategory type, Transform clothingPart)
		{
			AtlasSprite group = clothingPart.GetComponent<AtlasSprite>();

			if(group == null)
			{
				return null;
			}

			AtlasSpritePatternFold patternFold = m_PatternGroups.Find(x => x.ClothingType == type);

			if(patternFold == null)
			{
				return null;
			}

			return patternFold.GetGroupedParts(group);
		}

		public void CleanUpClothingAssets()
		{
			// Does nothing when AssetLoader has no instance or when ClearCache has already nulled
			// m_ClothingCache.
			if(!AssetLoader.IsInstanceNull && m_CharacterClothing != null && m_ClothingCache != null)
			{
				AtlasSprite sprite = null;

				Texture colorTex = null;
				Texture patTex = null;
				Texture patternColorTex = null;

				// Release the textures used by the clothing materials, which can include _ColourTex and _PatternTex
				eClothingCategory clothingType;

				// These lists make each texture be released once even when several anchors share a
				// material; for example two anchors with the same _PatternTex release it once,
				// while each anchor's atlas data is still released separately.
				List<Texture> colorTextures = new List<Texture>();
				List<Texture> patternTextures = new List<Texture>();
				List<Texture> patternColorTextures = new List<Texture>();

				for(int j = 0; j < eClothingCategory.ALL.Count; j++)
				{
					clothingType = eClothingCategory.ALL[j];

					if(m_ClothingCache.ContainsKey(clothingType))
					{
						for(int i = 0; i < m_ClothingCache[clothingType].Anchors.Count; i++)
						{
							sprite = m_ClothingCache[clothingType].Anchors[i].m_GreyscaleSprite;

							// Only anchors whose greyscale sprite has atlas data are processed; an
							// anchor without a greyscale sprite is skipped.
							if(sprite != null && sprite.AtlasData != null)
							{
								if(sprite.MeshRenderer.sharedMaterial.HasProperty("_PatternTex"))
								{
									patTex = sprite.MeshRenderer.sharedMaterial.GetTexture("_PatternTex");

									if(!patternTextures.Contains(patTex))
									{
										AssetLoader.Instance.ReleaseAsset(patTex);
										patternTextures.Add(patTex);
									}
								}

								if(sprite.MeshRenderer.sharedMaterial.HasProperty("_ColourTex"))
								{
									colorTex = sprite.MeshRenderer.sharedMaterial.GetTexture("_ColourTex");

									if(!colorTextures.Contains(colorTex))
									{
										AssetLoader.Instance.ReleaseAsset(colorTex);
										colorTextures.Add(colorTex);
									}
								}

								if(sprite.MeshRenderer.sharedMaterial.HasProperty("_PatternColourTex"))
								{
									patternColorTex = sprite.MeshRenderer.sharedMaterial.GetTexture("_PatternColourTex");

									if(!patternColorTextures.Contains(patternColorTex))
									{
										AssetLoader.Instance.ReleaseAsset(patternColorTex);
										patternColorTextures.Add(patternColorTex);
									}
								}

								AssetLoader.Instance.ReleaseAsset(sprite.AtlasData);
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Only releases atlas data; the sprites stay in m_CharacterDecorations and are not
		/// returned to the pool.
		/// </summary>
		public void CleanUpDecoAssets()
		{
			if(!AssetLoader.IsInstanceNull && m_CharacterDecorations != null)
			{
				foreach(eClothingCategory clothingType in m_CharacterDecorations.Keys)
				{
					if(m_CharacterDecorations.ContainsKey(clothingType))
					{
						for(int i = 0; i < m_CharacterDecorations[clothingType].Count; i++)
						{
							if(m_CharacterDecorations[clothingType][i].AtlasData != null)
							{
								AssetLoader.Instance.ReleaseAsset(m_CharacterDecorations[clothingType][i].AtlasData);
							}
						}
					}
				}		
			}
		}

		/// <summary>
		/// Only covers transforms gathered in Initialize; the list is empty after ClearCache.
		/// </summary>
		public void ChangeCharacterLayer(int layer)
		{
			foreach(Transform t in m_AllTransformCache)
			{
				t.gameObject.layer = layer;
			}
		}

		public void EnableShadow(string shadowVersion)
		{
			// ChangeBodyPartVariation uppercases the key to "SHADOW" and toggles it only when that
			// key is in CharacterUtilities.VARIABLE_PARTS or in the forced list passed here.
			CharacterGeneration.ChangeBodyPartVariation(this, "Shadow", shadowVersion, CharacterUtilities.SHADOW_FORCED_LIST);
		}

		public bool IsWearingClothing(Predicate<eClothingCategory> search, ref ClothingData clothingData)
		{
			// Searches a copy of the worn categories and takes the first that matches; on a miss,
			// Find returns null and clothingData is left unchanged.
			List<eClothingCategory> list = new List<eClothingCategory>(m_CharacterClothing.Keys);

			eClothingCategory result = list.Find(search);

			if(result != null)
			{
				clothingData = m_CharacterClothing[result];

				return true;
			}

			return false;
		}

		// PRIVATE METHODS	

		private void CheckIfWearingDress(eClothingCategory clothingType)
		{
			// The OR keeps the flag true when a non-dress item is added later; only removal clears
			// it.
			m_IsWearingDress |= clothingType == eClothingCategory.DRESS;
		}
	}
}
