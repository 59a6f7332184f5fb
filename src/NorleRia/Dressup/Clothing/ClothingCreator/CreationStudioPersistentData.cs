using System.Collections.Generic;
using UnityEngine;

namespace NorleRia.Dressup.Clothing.ClothingCreator
{
	/// <summary>
	/// What the creation studio's clothing model shares: the item being made (the clothing
	/// creator's), its sticker objects with their data, the masked copies of sticker materials, and
	/// the mask and sticker-collision cameras, which render only when asked.
	/// </summary>
	public class CreationStudioPersistentData : SingletonComponent<CreationStudioPersistentData>
	{
		#region Fields
		private readonly Dictionary<GameObject, DecorationAndStickerData> m_StickerGameObjectData = new Dictionary<GameObject, DecorationAndStickerData>();
		private readonly Dictionary<Material, Material> m_SharedStickerMaskMaterials = new Dictionary<Material, Material>();
		private Camera m_MaskCamera;
		private Camera m_StickerCollisionCamera;
		private Texture2D m_StickerCollisionTexture;
		#endregion

		#region Properties
		public ClothingData ClothingData { get { return ClothingCreatorPersistentData.Instance.ClothingData; } }
		public Dictionary<GameObject, DecorationAndStickerData> StickerGameObjectData { get { return m_StickerGameObjectData; } }
		public Dictionary<Material, Material> SharedStickerMaskMaterials { get { return m_SharedStickerMaskMaterials; } }
		public Camera MaskCamera { get { return m_MaskCamera; } }
		public Camera StickerCollisionCamera { get { return m_StickerCollisionCamera; } }
		/// <summary>
		/// The size of the collision camera's render texture, to read its pixels into.
		/// </summary>
		public Texture2D StickerCollisionTexture { get { return m_StickerCollisionTexture; } }
		#endregion

		#region Hooks
		protected override void Initialize()
		{
			base.Initialize();
			m_MaskCamera = CreateCamera("MaskCamera");
			m_StickerCollisionCamera = CreateCamera("StickerCollisionCamera");
			m_StickerCollisionTexture = new Texture2D((int)StickerMaskPool.STICKER_RT_SIZE.x, (int)StickerMaskPool.STICKER_RT_SIZE.y, TextureFormat.ARGB32, false);
		}
		#endregion

		#region Private methods
		private Camera CreateCamera(string cameraName)
		{
			Camera camera = new GameObject(cameraName).AddComponent<Camera>();
			camera.transform.parent = transform;
			camera.orthographic = true;
			camera.targetTexture = new RenderTexture((int)StickerMaskPool.STICKER_RT_SIZE.x, (int)StickerMaskPool.STICKER_RT_SIZE.y, 16, RenderTextureFormat.ARGB32);
			camera.enabled = false;
			return camera;
		}
		#endregion
	}
}
