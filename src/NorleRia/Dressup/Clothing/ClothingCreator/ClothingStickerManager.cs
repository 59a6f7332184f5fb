/*
 * Places stickers onto the clothing sprites of a character and keeps their saved data, masks and
 * stacking order up to date. A sticker is loaded from the sticker atlas and spawned at the
 * clothing centre. An off-screen orthographic render finds which clothing sprite it overlaps most,
 * and the sticker is parented to that sprite. It then gets a mask render texture from the pool, or
 * an unlit shader when the anchor has no grouped parts. Touch notifications drive editing: touch
 * start lifts the sticker, touch move copies its transform into its data, and touch end re-anchors
 * or discards it. m_StickerGameObjectData and m_StickerOrders must stay in step, because the
 * removal and reorder paths index the dictionary and dereference GetOrderedList without null
 * checks.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;
using NorleRia.Dressup.Body;

namespace NorleRia.Dressup.Clothing.ClothingCreator
{
	public class ClothingStickerManager : Observer
	{
		/// <summary>
		/// Shares the mask pool's render texture size, so the collision render and the readback
		/// texture use the same resolution.
		/// </summary>
		private static readonly Vector2 STICKER_RT_SIZE = StickerMaskPool.STICKER_RT_SIZE;
		/// <summary>
		/// Matches a whole underscore token that is "P" followed by exactly two digits, such as
		/// P01.
		/// </summary>
		private static readonly Regex PART_NAME_SEARCH = new Regex(@"^P\d{2}$");
		/// <summary>
		/// {0} is the first token of the anchor name and {1} is the P## token; with FPL0 and P01
		/// this gives ^FPL0_Null_[a-zA-Z0-9_]*_P01_child.
		/// </summary>
		private static readonly string REGEX_SEARCH_FORMAT = "^{0}_Null_[a-zA-Z0-9_]*_{1}_child";

		/// <summary>
		/// Groups the stickers that share one set of anchor parts; list position is stacking order,
		/// and later entries sit nearer the camera.
		/// </summary>
		private class StickerOrder
		{
			public AtlasSprite[] m_AnchorGroupedParts;
			/// <summary>
			/// Smallest world z among the group's parts; stickers are stacked in 0.01 steps toward
			/// negative z from here.
			/// </summary>
			public float m_StartingDepth;
			public List<GameObject> m_OrderedStickers = new List<GameObject>();

			public StickerOrder(AtlasSprite[] anchorGroupedParts, float startingDepth)
			{
				this.m_AnchorGroupedParts = anchorGroupedParts;
				this.m_StartingDepth = startingDepth;
			}
		}

		/// <summary>
		/// Negative z offset that puts the collision camera in front of whatever it renders.
		/// </summary>
		private const float CAMERA_DEPTH = -100f;
		/// <summary>
		/// Negative z offset used to lift a sticker toward the camera when it spawns or is touched.
		/// </summary>
		private const float SELECTED_STICKER_DEPTH = -10f;
		private const string REPLACEMENT_SHADER_NAME = "TelraTia/MaskReplacement";
		private const string REPLACEMENT_SHADER_TAG = "ReplacementType";
		/// <summary>
		/// Compared with the last underscore token of an anchor name; when they differ, the
		/// fallback regex must also end in _NonGreyscale.
		/// </summary>
		private const string GREYSCALE_TAG = "G";

		[Header("Character Visualizer")]
		[SerializeField] private CharacterPartCache m_Character;

		[Space]
		[SerializeField] private GameObject m_StickerPrefab;
		[SerializeField] private StickerMaskPool m_StickerMaskPool;

		[SerializeField] private Shader m_CollisionShader;

		private Camera m_StickerCollisionCamera;
		private Texture2D m_StickerCollisionTexture;
		private List<AtlasSprite> m_ClothingSprites = new List<AtlasSprite>();
		/// <summary>
		/// Live sticker objects mapped to the data objects that get saved; the values are updated
		/// in place as stickers move.
		/// </summary>
		private Dictionary<GameObject, DecorationAndStickerData> m_StickerGameObjectData = new Dictionary<GameObject, DecorationAndStickerData>();
		private List<StickerOrder> m_StickerOrders = new List<StickerOrder>();

		private GameObject m_LastTouchedSticker;
		private Action<Transform> m_OnLastTouchedStickerUpdated;
		/// <summary>
		/// Shader the sticker had before touch start swapped it to unlit; it is restored on touch
		/// end when the anchor does not change.
		/// </summary>
		private Shader m_LastTouchedShader;

		public GameObject LastTouchedSticker { get { return this.m_LastTouchedSticker; } }
		public event Action<Transform> OnLastTouchedStickerUpdated
		{
			add
			{
				// Removing first means a handler added twice is still called only once.
				this.m_OnLastTouchedStickerUpdated -= value;
				this.m_OnLastTouchedStickerUpdated += value;
			}
			remove
			{
				this.m_OnLastTouchedStickerUpdated -= value;
			}
		}
		/// <summary>
		/// Returns a new list on each call, but the data objects in it are the same instances the
		/// manager keeps updating.
		/// </summary>
		public List<DecorationAndStickerData> ActiveStickers { get { return new List<DecorationAndStickerData>(m_StickerGameObjectData.Values); } }

		protected override void Start()
		{
			base.Start();
			// The collision camera exists only after Start, so GetHitSprite and the add methods
			// cannot run before it.
			CreateStickerCollisionCamera();
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();
			if (this.m_StickerCollisionCamera != null && this.m_StickerCollisionCamera.targetTexture != null)
			{
				// The render texture and the readback texture are created in code, so they are
				// released and destroyed here.
				this.m_StickerCollisionCamera.targetTexture.Release();
				Destroy(this.m_StickerCollisionCamera.targetTexture);
				this.m_StickerCollisionCamera.targetTexture = null;
				Destroy(this.m_StickerCollisionTexture);
			}
		}

		public override void OnNotify(ISubject aSubject, object aArgs)
		{
			base.OnNotify(aSubject, aArgs);

			// The last touched sticker is recorded and the event is raised for every touch state,
			// before the state-specific branch runs.
			if (aSubject is TransformableController && aArgs is TransformableController.TouchStates)
			{
				GameObject stickerObject = ((TransformableController)aSubject).gameObject;
				this.m_LastTouchedSticker = stickerObject;
				if (this.m_OnLastTouchedStickerUpdated != null)
				{
					this.m_OnLastTouchedStickerUpdated(this.m_LastTouchedSticker.transform);
				}

				TransformableController.TouchStates state = (TransformableController.TouchStates)aArgs;

				if (state == TransformableController.TouchStates.TouchStart)
				{
					this.MoveStickerToFront(stickerObject);
				}
				else if (state == TransformableController.TouchStates.TouchMove)
				{
					this.UpdateStickerTransformData(stickerObject);
				}
				else if (state == TransformableController.TouchStates.TouchEnd)
				{
					this.UpdateStickerAnchor(stickerObject);
				}
			}
		}

		public void OnStickerTransformed()
		{
			if (this.m_LastTouchedSticker != null)
			{
				this.UpdateStickerTransformData(this.m_LastTouchedSticker);
			}
		}

		public void RefreshSprites()
		{
			// Keeps only sprites on the clothing layer that have atlas data; their list index is
			// what GetHitSprite decodes.
			this.m_ClothingSprites = new List<AtlasSprite>(this.m_Character.GetComponentsInChildren<AtlasSprite>());
			this.m_ClothingSprites.RemoveAll(sprite => sprite.AtlasData == null || sprite.gameObject.layer != GameConstants.CLOTHING_LAYER);

			for (int i = 0; i < this.m_ClothingSprites.Count; ++i)
			{
				Mesh m = this.m_ClothingSprites[i].GetComponent<MeshFilter>().sharedMesh;
				if (m != null)
				{
					Vector2[] uvs = new Vector2[m.vertexCount];
					// Encodes index i as (i + 1) / count in uv2.x, written into the shared mesh.
					// With 4 sprites the values are 0.25, 0.5, 0.75 and 1.0, so 0 never names a
					// sprite.
					Vector2 uv = new Vector2((i + 1.0f) / this.m_ClothingSprites.Count, 0);
					for (int j = 0; j < uvs.Length; ++j)
					{
						uvs[j] = uv;
					}
					m.uv2 = uvs;
				}
			}
		}

		public void AddSticker(DecorationAndStickerData stickerData)
		{
			AtlasSpriteAtlasData atlas = null;
			GameObject stickerObject = null;
			AtlasSprite stickerSprite = null;

			// LoadStickerSprite also refreshes m_ClothingSprites, so the hit test below sees
			// current clothing.
			if (!this.LoadStickerSprite(stickerData, ref atlas, ref stickerObject, ref stickerSprite))
			{
				return;
			}

			// If touching the clothing, set the deepest sprite as the parent
			AtlasSprite hitSprite = this.GetHitSprite(stickerSprite.GetComponentInChildren<Renderer>());
			// A sticker that overlaps no clothing pixel is thrown away and nothing is recorded.
			if (hitSprite == null)
			{
				Destroy(stickerObject);
				return;
			}

			stickerObject.transform.parent = hitSprite.transform;
			stickerSprite.gameObject.layer = hitSprite.gameObject.layer;

			DecorationAndStickerData newSticker = new DecorationAndStickerData();
			newSticker.ID = stickerData.ID;
			// The anchor is stored as the sprite's current sprite name; AddExistingSticker later
			// matches it against CurrentSprite.
			newSticker.AnchorName = hitSprite.CurrentSprite;
			newSticker.Position = stickerObject.transform.localPosition;
			newSticker.Scale = stickerObject.transform.localScale;
			newSticker.EulerAngles = stickerObject.transform.localEulerAngles;

			this.OnStickerAdded(stickerObject, stickerSprite, hitSprite, newSticker);
		}

		/** We know that the stickers are valid to have this anchor created already to create the proper mask */
		public void AddExistingSticker(DecorationAndStickerData stickerData)
		{
			// Restores a saved sticker in three steps: an exact anchor-name match, then a regex
			// fallback on sprite object names, then a fresh hit test from the spawn position.
			AtlasSpriteAtlasData atlas = null;
			GameObject stickerObject = null;
			AtlasSprite stickerSprite = null;

			if (!this.LoadStickerSprite(stickerData, ref atlas, ref stickerObject, ref stickerSprite))
			{
				return;
			}

			// Add the existing sticker to its original sprite
			AtlasSprite existingSprite = null;
			bool foundExistingSprite = true;
			if (!string.IsNullOrEmpty(stickerData.AnchorName))
			{
				for (int i = 0; i < this.m_ClothingSprites.Count; ++i)
				{
					if (this.m_ClothingSprites[i].CurrentSprite == stickerData.AnchorName)
					{
						existingSprite = this.m_ClothingSprites[i];
						break;
					}
				}

				// Sticker anchors can be created with the _Null_* type heirarchy without a sibling, where we need to try to find a similar sibling sprite instead
				if (existingSprite == null)
				{
					// For FPL0_Null_000_P01_child the tokens are FPL0, Null, 000, P01 and child.
					// P01 is the first P## token, and the last token is not G, so the final
					// pattern is ^FPL0_Null_[a-zA-Z0-9_]*_P01_child_NonGreyscale$.
					string[] splitName = stickerData.AnchorName.Split('_');
					string tempRegex = string.Empty;
					bool isGreyscale = splitName[splitName.Length - 1].CompareTo(GREYSCALE_TAG) == 0;
					// The anchor parentes are expected to have the last shared part look like P##, like FPL0_Null_000_P01_child
					for (int i = 0; i < splitName.Length; ++i)
					{
						if (PART_NAME_SEARCH.IsMatch(splitName[i]))
						{
							tempRegex = string.Format(REGEX_SEARCH_FORMAT, splitName[0], splitName[i]);
							break;
						}
					}

					// An anchor name with no P## token builds no pattern and falls through to the
					// hit test.
					if (!string.IsNullOrEmpty(tempRegex))
					{
						if (!isGreyscale)
						{
							tempRegex = string.Format("{0}_NonGreyscale", tempRegex);
						}

						// Need to end the string with a real ending
						tempRegex += "$";

						Regex reg = new Regex(tempRegex);
						for (int i = 0; i < this.m_ClothingSprites.Count; ++i)
						{
							// This matches the GameObject name, not CurrentSprite, which is why
							// the anchor name is rewritten from CurrentSprite on a match.
							if (reg.IsMatch(this.m_ClothingSprites[i].name))
							{
								existingSprite = this.m_ClothingSprites[i];

								// Make sure we fix the anchor
								stickerData.AnchorName = existingSprite.CurrentSprite;

								break;
							}
						}
					}
				}
			}

			if (existingSprite == null)
			{
				foundExistingSprite = false;
				// The sticker is still at the clothing centre from LoadStickerSprite, so the hit
				// test is done from there.
				existingSprite = this.GetHitSprite(stickerSprite.GetComponentInChildren<Renderer>());
			}

			if (existingSprite == null)
			{
				Destroy(stickerObject);
				return;
			}

			stickerObject.transform.parent = existingSprite.transform;
			stickerSprite.gameObject.layer = existingSprite.gameObject.layer;

			// Only the position changes
			if (foundExistingSprite)
			{
				// The saved local position only makes sense relative to the original anchor, so it
				// is applied only when that anchor was found.
				stickerObject.transform.localPosition = stickerData.Position;
			}
			else
			{
				// Without the original anchor, the sticker stays at the spawn position and its
				// data is rewritten to the new anchor and position.
				Debug.LogWarning("Could not find original sticker anchor: " + stickerData.AnchorName);
				stickerData.AnchorName = existingSprite.CurrentSprite;
				stickerData.Position = stickerObject.transform.localPosition;
			}
			// Scale and rotation are restored whichever way the anchor was found.
			stickerObject.transform.localScale = stickerData.Scale;
			stickerObject.transform.localEulerAngles = stickerData.EulerAngles;

			// Unlike AddSticker, the passed data object itself becomes the live entry.
			this.OnStickerAdded(stickerObject, stickerSprite, existingSprite, stickerData);
		}

		public virtual void RefreshStickers()
		{
			// Deletion must come first, because ReorderStickerDepth indexes the dictionary for
			// every sticker in the order lists.
			this.DeleteUnusedStickers();
			this.ReorderStickerDepth();
		}

		public AtlasSprite GetHitSprite(Renderer spriteRenderer)
		{
			// Bounds are read before the layer and shader change so that the camera frames the
			// sticker as it is drawn.
			Bounds collisionBounds = spriteRenderer.bounds;
			int originalLayer = spriteRenderer.gameObject.layer;

			// Set all collision stuff
			spriteRenderer.gameObject.layer = GameConstants.STICKER_COLLISION_LAYER;
			Shader originalShader = spriteRenderer.material.shader;
			spriteRenderer.material.shader = this.m_CollisionShader;

			Camera stickerCamera = this.m_StickerCollisionCamera;
			stickerCamera.enabled = true;
			Vector3 cameraPosition = collisionBounds.center;
			cameraPosition.z = spriteRenderer.transform.position.z + CAMERA_DEPTH;
			stickerCamera.transform.position = cameraPosition;
			// Half of the larger bound side as the orthographic size, so the view's vertical
			// extent covers the sticker's larger dimension.
			stickerCamera.orthographicSize = Mathf.Max(collisionBounds.size.x, collisionBounds.size.y) / 2.0f;

			RenderTexture stickerRenderTexture = stickerCamera.targetTexture;
			// ReadPixels copies from RenderTexture.active, so this must be set before the read.
			RenderTexture.active = stickerRenderTexture;
			stickerCamera.Render();

			Texture2D stickerCollisionTexture = this.m_StickerCollisionTexture;
			stickerCollisionTexture.ReadPixels(new Rect(0, 0, stickerRenderTexture.width, stickerRenderTexture.height), 0, 0);
			stickerCollisionTexture.Apply();

			// Set all room stuff back to normal
			RenderTexture.active = null;
			stickerCamera.enabled = false;

			// Empty pixels are cleared to zero in every channel, so they fail the checks below.
			Color[] pixels = stickerCollisionTexture.GetPixels();
			int count = this.m_ClothingSprites.Count;
			int[] intensityCounters = new int[count];
			for (int i = 0; i < pixels.Length; ++i)
			{
				// With 4 sprites, red 0.5 rounds to index 2 and counts for m_ClothingSprites[1];
				// index 0 or above count is ignored, and green must be non-zero.
				int index = Mathf.RoundToInt(pixels[i].r * count);
				if (pixels[i].g > 0.0f && index > 0 && index <= count)
				{
					intensityCounters[index - 1]++;
				}
			}

			AtlasSprite result = null;
			int intensity = 0;
			// The sprite with the most counted pixels wins, and a tie keeps the lower index
			// because of the strict comparison. All zero returns null.
			for (int i = 0; i < count; ++i)
			{
				if (intensityCounters[i] > intensity)
				{
					intensity = intensityCounters[i];
					result = this.m_ClothingSprites[i];
				}
			}

			spriteRenderer.gameObject.layer = originalLayer;
			spriteRenderer.material.shader = originalShader;

			return result;
		}

		public void DeleteAllStickers()
		{
			// Keys are copied first, because removing from a dictionary while enumerating it
			// throws.
			List<GameObject> allObjects = new List<GameObject>();
			Dictionary<GameObject, DecorationAndStickerData> allStickers = this.m_StickerGameObjectData;

			// Collect all the stickers
			foreach (GameObject stickerObject in allStickers.Keys)
			{
				allObjects.Add(stickerObject);
			}

			// Remove all the old sticker representations, if any
			for (int i = 0; i < allObjects.Count; ++i)
			{
				this.m_StickerGameObjectData.Remove(allObjects[i]);

				StickerOrder order = this.GetOrderedList(allObjects[i]);
				order.m_OrderedStickers.Remove(allObjects[i]);

				this.m_StickerMaskPool.RemoveStickerTarget(allObjects[i].transform);

				Destroy(allObjects[i]);
			}
		}

		private void CreateStickerCollisionCamera()
		{
			// The camera stays disabled and is rendered by hand in GetHitSprite; a clear
			// background gives zero red and green where nothing is drawn.
			this.m_StickerCollisionCamera = new GameObject("StickerCollisionCamera").AddComponent<Camera>();
			this.m_StickerCollisionCamera.transform.parent = this.transform;
			this.m_StickerCollisionCamera.transform.position = this.transform.position + new Vector3(0, 0, CAMERA_DEPTH);
			this.m_StickerCollisionCamera.allowHDR = false;
			this.m_StickerCollisionCamera.allowMSAA = false;
			this.m_StickerCollisionCamera.aspect = 1.0f;
			this.m_StickerCollisionCamera.clearFlags = CameraClearFlags.SolidColor;
			this.m_StickerCollisionCamera.backgroundColor = Color.clear;
			// The camera should just be targeting the layers with the sprites - nothing else
			this.m_StickerCollisionCamera.cullingMask = GameConstants.STICKER_CLOTHING_CULL_MASK;
			this.m_StickerCollisionCamera.orthographic = true;
			this.m_StickerCollisionCamera.targetTexture = new RenderTexture((int)STICKER_RT_SIZE.x, (int)STICKER_RT_SIZE.y, 16, RenderTextureFormat.ARGB32);
			// Objects drawn by this camera use the replacement shader's matching ReplacementType
			// subshader instead of their own.
			this.m_StickerCollisionCamera.SetReplacementShader(Shader.Find(REPLACEMENT_SHADER_NAME), REPLACEMENT_SHADER_TAG);
			this.m_StickerCollisionCamera.enabled = false;
			// CPU-side copy of the render target, used by ReadPixels and GetPixels.
			this.m_StickerCollisionTexture = new Texture2D((int)STICKER_RT_SIZE.x, (int)STICKER_RT_SIZE.y, TextureFormat.ARGB32, false);
			// This replaces the aspect of 1 set above with the screen aspect; orthographicSize is
			// reset on each hit test.
			this.ResizeCamera(this.m_StickerCollisionCamera, new Vector2(Screen.width, Screen.height));
		}

		private void ResizeCamera(Camera camera, Vector2 size)
		{
			camera.orthographicSize = size.y / 2;
			camera.aspect = size.x / size.y;
		}

		private void ReorderStickerDepth()
		{
			// Restacks each group from its starting depth. With a start of 2.0 and three stickers
			// they get z values of 1.99, 1.98 and 1.97, so the last in the list is nearest the
			// camera.
			this.RefreshSprites();
			for (int i = 0; i < this.m_StickerOrders.Count; ++i)
			{
				Vector3 pos = Vector3.zero;

				for (int j = 0; j < this.m_StickerOrders[i].m_OrderedStickers.Count; ++j)
				{
					GameObject stickerObject = this.m_StickerOrders[i].m_OrderedStickers[j];

					pos = stickerObject.transform.position;
					pos.z = this.m_StickerOrders[i].m_StartingDepth + ((j + 1) * -0.01f);
					stickerObject.transform.position = pos;
					// The new local position is written back so the saved data matches the
					// restacked depth.
					this.m_StickerGameObjectData[stickerObject].Position = stickerObject.transform.localPosition;
				}
			}
		}

		private void MoveStickerToFront(GameObject stickerObject)
		{
			// The lift is in local space under the current parent sprite.
			Vector3 pos = stickerObject.transform.localPosition;
			pos.z += SELECTED_STICKER_DEPTH;
			stickerObject.transform.localPosition = pos;

			MeshRenderer meshRenderer = stickerObject.GetComponentInChildren<MeshRenderer>();
			this.m_LastTouchedShader = meshRenderer.material.shader;
			meshRenderer.material.shader = this.m_StickerMaskPool.UnlitShader;

			// While dragged, the sticker draws unmasked with the unlit shader; TouchEnd adds the
			// mask target back.
			this.m_StickerMaskPool.RemoveStickerTarget(stickerObject.transform);
		}

		private void UpdateStickerTransformData(GameObject stickerObject)
		{
			// The indexer throws for a sticker that the manager is not tracking.
			DecorationAndStickerData stickerData = this.m_StickerGameObjectData[stickerObject];
			stickerData.Position = stickerObject.transform.localPosition;
			stickerData.Scale = stickerObject.transform.localScale;
			stickerData.EulerAngles = stickerObject.transform.localEulerAngles;
		}

		private void UpdateStickerAnchor(GameObject stickerObject)
		{
			// Stickers are parented under their anchor sprite, so the nearest AtlasSprite above is
			// the current anchor.
			AtlasSprite oldParentSprite = stickerObject.GetComponentInParent<AtlasSprite>();
			Renderer stickerRenderer = stickerObject.GetComponentInChildren<Renderer>();
			AtlasSprite hitSprite = this.GetHitSprite(stickerRenderer);
			DecorationAndStickerData stickerData = this.m_StickerGameObjectData[stickerObject];

			// Remove if outside of clothing, or update the parent sprite and mask data if valid
			if (hitSprite == null)
			{
				// A deactivated sticker is removed and destroyed by DeleteUnusedStickers inside
				// RefreshStickers.
				stickerObject.SetActive(false);
				this.RefreshStickers();
			}
			else if (hitSprite != oldParentSprite)
			{
				stickerObject.transform.parent = hitSprite.transform;
				stickerData.AnchorName = hitSprite.CurrentSprite;
				stickerData.Position = stickerObject.transform.localPosition;
				stickerData.Scale = stickerObject.transform.localScale;
				stickerData.EulerAngles = stickerObject.transform.localEulerAngles;

				// A null group means no mask, and the hit sprite alone becomes the group key.
				AtlasSprite[] anchorGroupedParts = this.m_Character.GetGroupedParts(SingletonComponent<ClothingCreatorPersistentData>.Instance.ClothingCategory, hitSprite.transform);
				bool useMask = anchorGroupedParts != null;
				if (useMask)
				{
					RenderTexture maskRT = this.m_StickerMaskPool.AddStickerTarget(anchorGroupedParts, stickerObject.transform);
					stickerRenderer.material.shader = this.m_StickerMaskPool.StickerShader;
					stickerRenderer.material.SetTexture("_MaskTex", maskRT);
				}
				else
				{
					anchorGroupedParts = new AtlasSprite[] { hitSprite };
					stickerRenderer.material.shader = this.m_StickerMaskPool.UnlitShader;
				}

				// Moved out of its old group and appended to the new group, so it lands on top
				// there.
				StickerOrder oldOrder = GetOrderedList(stickerObject);
				oldOrder.m_OrderedStickers.Remove(stickerObject);

				this.AddStickerToOrderedList(stickerObject, anchorGroupedParts);
				this.ReorderStickerDepth();
			}
			else
			{
				StickerOrder order = GetOrderedList(stickerObject);

				// It needs to be different than the sticker as we are masking the sticker itself
				stickerRenderer.material.shader = this.m_LastTouchedShader;

				// The mask target is added again only when the restored shader actually samples
				// _MaskTex.
				if (stickerRenderer.material.HasProperty("_MaskTex"))
				{
					this.m_StickerMaskPool.AddStickerTarget(order.m_AnchorGroupedParts, stickerObject.transform);
				}

				// Remove followed by Add moves the sticker to the end of its group, bringing it to
				// the front.
				order.m_OrderedStickers.Remove(stickerObject);
				order.m_OrderedStickers.Add(stickerObject);
				this.ReorderStickerDepth();
			}
		}

		private void DeleteUnusedStickers()
		{
			List<GameObject> invalidObjects = new List<GameObject>();
			Dictionary<GameObject, DecorationAndStickerData> allStickers = this.m_StickerGameObjectData;

			// Find the invalid stickers
			foreach (GameObject stickerObject in allStickers.Keys)
			{
				// A sticker is invalid when it is inactive itself or has no anchor name.
				if (!stickerObject.activeSelf || string.IsNullOrEmpty(allStickers[stickerObject].AnchorName))
				{
					invalidObjects.Add(stickerObject);
				}
			}

			// Remove all the old sticker representations, if any
			for (int i = 0; i < invalidObjects.Count; ++i)
			{
				allStickers.Remove(invalidObjects[i]);

				TransformableController controller = invalidObjects[i].GetComponentInChildren<TransformableController>();
				if (controller != null)
				{
					// Unregistering stops the destroyed sticker's controller from calling
					// OnNotify.
					controller.UnregisterObserver(this);
				}

				this.m_StickerGameObjectData.Remove(invalidObjects[i]);

				StickerOrder order = this.GetOrderedList(invalidObjects[i]);
				order.m_OrderedStickers.Remove(invalidObjects[i]);

				this.m_StickerMaskPool.RemoveStickerTarget(invalidObjects[i].transform);

				Destroy(invalidObjects[i]);
			}
		}

		private bool IsMatchingAnchorGroup(AtlasSprite[] groupA, AtlasSprite[] groupB)
		{
			// Groups are equal only when both are non-empty, the same length and hold the same
			// sprites in the same order.
			if (groupA == null || groupA.Length == 0 || groupB == null || groupB.Length == 0 || groupA.Length != groupB.Length)
			{
				return false;
			}

			for (int i = 0; i < groupA.Length; ++i)
			{
				if (groupA[i] != groupB[i])
				{
					return false;
				}
			}

			return true;
		}

		private void AddStickerToOrderedList(GameObject sticker, AtlasSprite[] anchorGroupedParts)
		{
			// Stickers on an identical part group share one order. A new order starts at the
			// parts' smallest z; parts at 1.0 and 0.5 start it at 0.5.
			StickerOrder order = this.m_StickerOrders.Find(x => IsMatchingAnchorGroup(x.m_AnchorGroupedParts, anchorGroupedParts));
			if (order == null)
			{
				float startingDepth = float.MaxValue;
				for (int i = 0; i < anchorGroupedParts.Length; ++i)
				{
					if (anchorGroupedParts[i].transform.position.z < startingDepth)
					{
						startingDepth = anchorGroupedParts[i].transform.position.z;
					}
				}

				order = new StickerOrder(anchorGroupedParts, startingDepth);
				this.m_StickerOrders.Add(order);
			}

			order.m_OrderedStickers.Add(sticker);

			Vector3 pos = sticker.transform.position;
			// Count is read after the add, so the first sticker sits at the starting depth minus
			// 0.01.
			pos.z = order.m_StartingDepth + (-0.01f * order.m_OrderedStickers.Count);
			sticker.transform.position = pos;
		}

		private StickerOrder GetOrderedList(GameObject sticker)
		{
			// Linear search that returns null when the sticker is in no group; callers do not
			// check for that.
			for (int i = 0; i < this.m_StickerOrders.Count; ++i)
			{
				if (this.m_StickerOrders[i].m_OrderedStickers.Contains(sticker))
				{
					return this.m_StickerOrders[i];
				}
			}
			return null;
		}

		private bool LoadStickerSprite(DecorationAndStickerData stickerData, ref AtlasSpriteAtlasData stickerAtlas, ref GameObject stickerObject, ref AtlasSprite stickerSprite)
		{
			this.RefreshSprites();
			// Returns false on a missing atlas, sticker ID, prefab or sprite component. Only the
			// last case has created an object, and that case destroys it.
			stickerAtlas = Resources.Load<AtlasSpriteAtlasData>(AssetLoader.STICKER_ATLAS_PATH);
			if (stickerAtlas == null)
			{
				Debug.LogError("Sticker atlas not found at path " + AssetLoader.STICKER_ATLAS_PATH);
				return false;
			}
			else if (stickerAtlas.Sprites.Contains(stickerData.ID) == false)
			{
				Debug.LogError("Sticker sprite not found: " + stickerData.ID);
				return false;
			}

			if (m_StickerPrefab == null)
			{
				Debug.LogError("Sticker prefab is null");
				return false;
			}

			stickerObject = Instantiate(this.m_StickerPrefab);
			stickerObject.name = stickerData.ID;
			//Decorate on the center of clothes
			var clothingBounds = SingletonComponent<ClothingCreatorPersistentData>.Instance.GetClothingBounds();
			stickerObject.transform.parent = transform;
			// Spawns at the clothing bounds centre, lifted toward the camera, so the first hit
			// test starts from there.
			stickerObject.transform.position = new Vector3(clothingBounds.center.x, clothingBounds.center.y,
				clothingBounds.center.z + SELECTED_STICKER_DEPTH);

			stickerSprite = stickerObject.GetComponentInChildren<AtlasSprite>();
			if (stickerSprite != null)
			{
				stickerSprite.AtlasData = stickerAtlas;
				stickerSprite.SwitchSprite(stickerData.ID);
			}
			else
			{
				Debug.LogError("Sticker prefab does not have a sprite");
				Destroy(stickerObject);
				return false;
			}

			return true;
		}

		private void OnStickerAdded(GameObject stickerObject, AtlasSprite stickerSprite, AtlasSprite hitSprite, DecorationAndStickerData stickerData)
		{
			StickerTransformableController transformableController = stickerObject.GetComponentInChildren<StickerTransformableController>();
			if (transformableController != null)
			{
				// Registering makes this manager receive the sticker's touch states in OnNotify.
				transformableController.RegisterObserver(this);
				transformableController.ResetInitialScale();
			}

			Collider2D stickerCollider = stickerObject.GetComponentInChildren<Collider2D>();
			if (stickerCollider != null)
			{
				stickerCollider.enabled = true;
			}

			// With grouped parts the sticker gets a pooled mask texture; without them it uses the
			// unlit shader and the hit sprite alone becomes its group.
			AtlasSprite[] anchorGroupedParts = this.m_Character.GetGroupedParts(SingletonComponent<ClothingCreatorPersistentData>.Instance.ClothingCategory, hitSprite.transform);
			bool useMask = anchorGroupedParts != null;
			if (useMask)
			{
				RenderTexture maskRT = this.m_StickerMaskPool.AddStickerTarget(anchorGroupedParts, stickerObject.transform);
				stickerSprite.MeshRenderer.material.shader = this.m_StickerMaskPool.StickerShader;
				stickerSprite.MeshRenderer.material.SetTexture("_MaskTex", maskRT);
			}
			else
			{
				anchorGroupedParts = new AtlasSprite[] { hitSprite };
				stickerSprite.MeshRenderer.material.shader = this.m_StickerMaskPool.UnlitShader;
			}

			this.AddStickerToOrderedList(stickerObject, anchorGroupedParts);
			// Position is read again because AddStickerToOrderedList has just changed the
			// sticker's z.
			stickerData.Position = stickerObject.transform.localPosition;
			StickerMaskPool.SetMaskUVs(stickerSprite);

			// The indexer assignment replaces any existing entry for the same object instead of
			// throwing.
			this.m_StickerGameObjectData[stickerObject] = stickerData;
		}
	}
}
