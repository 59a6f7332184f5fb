using UnityEngine;
using System.Collections.Generic;
using NorleRia.Dressup.Clothing;
using NorleRia.Utilities;

namespace NorleRia.Dressup.Clothing
{
	/// <summary>
	/// Some stickers should be able to be physically affected by slanting microphones and earings.
	/// The way to test this is to render the clothing to a texture and use it as a mask.
	/// No actual masking is done. Instead, a flat projection of stickers is rendered onto the masking texture
	/// and this can be applied to sticker shaders.
	/// </summary>
	public class StickerMaskPool : MonoBehaviour
	{
		/// <summary>
		/// SetMaskUVs divides by this size, so mesh vertex positions from -128 to 128 map onto 0 to
		/// 1.
		/// </summary>
		public static readonly Vector2 STICKER_RT_SIZE = new Vector2(256, 256);
		private const string RENDER_TEXTURE_NAME = "StickerMask";
		/// <summary>
		/// Same 256 by 256 as STICKER_RT_SIZE.
		/// </summary>
		private const int RENDER_TEXTURE_WIDTH = 256;
		private const int RENDER_TEXTURE_HEIGHT = 256;
		/// <summary>
		/// The mask camera sits 10 units back along z from each sticker.
		/// </summary>
		private const float CAMERA_DEPTH = -10.0f;

		[SerializeField]
		private Camera m_MaskCamera;

		[SerializeField]
		private Shader m_ClothingReplacementShader;
		[SerializeField]
		private Shader m_StickerShader;

		private List<RenderTexture> m_TexturePool = new List<RenderTexture>();

		// an active sticker
		private struct sStickerTarget
		{
			public sStickerTarget(AtlasSprite[] maskPieces, Transform sticker, RenderTexture texture)
			{
				MaskPieces = maskPieces;
				Sticker = sticker;
				Texture = texture;
				Name = sticker.name;
			}

			public AtlasSprite[] MaskPieces;

			public string Name { get; private set; }

			public Transform Sticker;

			public RenderTexture Texture;
		}
		private List<sStickerTarget> m_ActiveTargets = new List<sStickerTarget>();	// keeps track of masks currently in use on the character

		/// <summary>
		/// A sticker target may have at most 16 mask pieces; UpdateMasks indexes this array by
		/// piece.
		/// </summary>
		private int[] m_RestoreLayers = new int[16];	// 16 should be enough for any accessories a player would want to put on their creations

		public Shader StickerShader							{ get { return m_StickerShader; } }
		public Shader UnlitShader							{ get { return m_ClothingReplacementShader; } }

		private void Awake()
		{
			AddRenderTexture();
			// Matches the square render texture.
			m_MaskCamera.aspect = 1.0f;
			m_MaskCamera.cullingMask = GameConstants.STICKER_COLLISION_CULL_MASK;
			// Objects it draws are rendered with the replacement shader, chosen by their
			// RenderType tag.
			m_MaskCamera.SetReplacementShader(m_ClothingReplacementShader, GameConstants.MASK_REPLACEMENT_TAG);
			// Disabled so it renders only when UpdateMasks calls Render.
			m_MaskCamera.enabled = false;

			// register this mask pool with the CharacterDressUp class
			CharacterDressUp.Instance.StickerMaskPool = this;
		}

		/// <summary>
		/// Releases textures both in the pool and still held by active targets.
		/// </summary>
		private void OnDestroy()
		{
			// release all the render textures
			for(int i = 0; i < m_TexturePool.Count; ++i)
			{
				RenderTexture masterTex = m_TexturePool[i];
				CameraUtilities.ReleaseRenderTexture(ref masterTex);
			}
			m_TexturePool.Clear();

			for(int i = 0; i < m_ActiveTargets.Count; ++i)
			{
				RenderTexture masterTex = m_ActiveTargets[i].Texture;
				CameraUtilities.ReleaseRenderTexture(ref masterTex);
			}
			m_ActiveTargets.Clear();

			// unregister this mask pool from the CharacterDressUp class
			if (!Singleton<CharacterDressUp>.IsInstanceNull && CharacterDressUp.Instance.StickerMaskPool == this)
				CharacterDressUp.Instance.StickerMaskPool = null;
		}

		/// <summary>
		/// Runs after Update so stickers have reached their final positions for the frame.
		/// </summary>
		private void LateUpdate()
		{
			UpdateMasks();
		}

		/// <summary>
		/// Request a render texture so that the player can render stickers to it
		/// </summary>
		/// <returns>A render texture for the character set up to receive sticker spritemasks.</returns>
		public RenderTexture AddStickerTarget(AtlasSprite[] maskPieces, Transform sticker)
		{
			// The pool grows on demand and only shrinks in OnDestroy.
			if (m_TexturePool.Count == 0)
			{
				AddRenderTexture();
			}

			RenderTexture tex = m_TexturePool[0];
			m_TexturePool.RemoveAt(0);

			// Adding the same sticker twice creates two targets; RemoveStickerTarget frees only
			// the first.
			m_ActiveTargets.Add(new sStickerTarget(maskPieces, sticker, tex));

			return tex;
		}

		/// <summary>
		/// Remove a sticker from the sticker mask render texture target and place the render target
		/// into the pool. Note that you should still remove the render texture it's self from whatever is left using it.
		/// </summary>
		/// <param name="sticker">The sticker as used when requesting a Render Texture.</param>
		public void RemoveStickerTarget(Transform sticker)
		{
			int index = m_ActiveTargets.FindIndex(x => x.Sticker == sticker);
			// An unknown sticker is ignored.
			if (index < 0)
				return;

			// The texture goes back to the pool without being cleared, so it keeps its last mask
			// until rendered again.
			m_TexturePool.Add(m_ActiveTargets[index].Texture);

			m_ActiveTargets.RemoveAt(index);
		}

		/// <summary>
		/// forces the mask to update and re-render
		/// </summary>
		public void ForceRefresh()
		{
			// Renders every active sticker, including offscreen ones.
			UpdateMasks(false);
		}

		public static void SetMaskUVs(AtlasSprite sprite)
		{
			// take the valid mask pieces and map their vertex positions
			Mesh m				= sprite.GetComponent<MeshFilter>().sharedMesh;

			Vector3[] points	= m.vertices;
			Color[] colours		= m.colors;
			// Stops at the shorter array, so a mesh without vertex colours is left unchanged.
			for(int k = 0; k < points.Length && k < colours.Length; ++k)
			{
				// Vertex x and y are stored in red and green; blue and alpha are zero. Example: x
				// = 0 gives 0.5, x = 128 gives 1.
				Color pos	= new Color(points[k].x, points[k].y, 0, 0);
				pos.r		= (pos.r + STICKER_RT_SIZE.x / 2) / STICKER_RT_SIZE.x;
				pos.g		= (pos.g + STICKER_RT_SIZE.y / 2) / STICKER_RT_SIZE.y;
				colours[k]	= pos;
			}

			// Writes to the shared mesh, so every renderer using this mesh gets these colours.
			m.colors = colours;
		}

		#region private methods

		/// <summary>
		/// adds a render texture to the pool
		/// </summary>
		private void AddRenderTexture()
		{
			RenderTexture masterTex = null;
			CameraUtilities.AssignRenderTexture(ref masterTex, RENDER_TEXTURE_NAME, RENDER_TEXTURE_WIDTH, RENDER_TEXTURE_HEIGHT, 0, RenderTextureFormat.ARGB32, false);
			m_TexturePool.Add(masterTex);
		}

		/// <summary>
		/// Updates the render textures attached to the character. Some textures may be equal to null
		/// </summary>
		private void UpdateMasks(bool ignoreOffscreenStickers = true)
		{
			// find the corners of the screen once to use for early outs
			Vector3 lowerLeft = CameraManager.Instance.MainCamera.ViewportToWorldPoint(Vector3.zero);
			// Viewport (1,1) is the top-right corner, used as the maximum x and y bound.
			Vector3 upperRight = CameraManager.Instance.MainCamera.ViewportToWorldPoint(Vector3.one);

			// iterate through all active masks and draw them
			for(int i = 0; i < m_ActiveTargets.Count; ++i)
			{
				sStickerTarget t = m_ActiveTargets[i];

				// if the target is null, discard it
				if (t.Sticker == null)
				{
					Debug.LogWarning("Sticker mask has lost it's transform anchor " + t.Name);
					if (m_ActiveTargets[i].Texture != null)
						m_TexturePool.Add(m_ActiveTargets[i].Texture);
					m_ActiveTargets.RemoveAt(i);
					// Stepping back keeps the entry that shifted into index i from being skipped.
					--i;
					continue;
				}

				// look at the sticker position, and assume that offscreen objects
				// will not have an effect on onscreen objects.
				Vector3 pos = t.Sticker.position;

				// Only the sticker's position is tested, so a sticker whose position is offscreen
				// is skipped even if part of it is visible.
				if (ignoreOffscreenStickers && (pos.x < lowerLeft.x || pos.x > upperRight.x
					|| pos.y < lowerLeft.y || pos.y > upperRight.y))
					continue;

				// set the camera's culling mask to only render the character and set everything else to the sticker collision layer
				if (t.MaskPieces != null)
				{
					for(int j = 0; j < t.MaskPieces.Length; ++j)
					{
						// Mask pieces move to the collision layer so the camera's culling mask
						// draws them, and their layers are restored after rendering.
						m_RestoreLayers[j] = t.MaskPieces[j].gameObject.layer;
						t.MaskPieces[j].gameObject.layer = GameConstants.STICKER_COLLISION_LAYER;
					}
				}

				pos.z += CAMERA_DEPTH;

				m_MaskCamera.transform.position = pos;
				// Matching the sticker's rotation keeps the mask aligned with the sticker.
				m_MaskCamera.transform.eulerAngles = t.Sticker.eulerAngles;
				// Orthographic size is half the view height; scale 1 gives 128, a view 256 units
				// tall, matching STICKER_RT_SIZE.
				m_MaskCamera.orthographicSize = t.Sticker.lossyScale.y * 128;

				m_MaskCamera.targetTexture = t.Texture;
				m_MaskCamera.Render();

				// restore the old layers
				if (t.MaskPieces != null)
				{
					for(int j = 0; j < t.MaskPieces.Length; ++j)
						t.MaskPieces[j].gameObject.layer = m_RestoreLayers[j];
				}
			}
		}
		#endregion
	}
}
