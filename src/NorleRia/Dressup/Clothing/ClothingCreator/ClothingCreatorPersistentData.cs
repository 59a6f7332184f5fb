using NorleRia.Dressup.Body;
using UnityEngine;

namespace NorleRia.Dressup.Clothing.ClothingCreator
{
	/// <summary>
	/// The item the clothing creator is making, kept across its steps: its data, name, category
	/// and fabric, the fabrics to choose from, and the character that shows it.
	/// </summary>
	public class ClothingCreatorPersistentData : SingletonComponent<ClothingCreatorPersistentData>
	{
		#region Constants
		private const string FABRIC_LIST_PATH = "ScriptableObjects/JALVIZA/Clothing Creator/FabricList";
		#endregion

		#region Fields
		private ClothingData m_ClothingData = new ClothingData();
		private CharacterPartCache m_Character;
		#endregion

		#region Properties
		public ClothingData ClothingData
		{
			get { return m_ClothingData; }
		}

		/// <summary>
		/// The item's ID, the name it is saved under.
		/// </summary>
		public string ClothingId
		{
			get { return m_ClothingData.ID; }
			set { m_ClothingData.ID = value; }
		}

		public eClothingCategory ClothingCategory
		{
			get { return m_ClothingData.ClothingType; }
			set { m_ClothingData.ClothingType = value; }
		}

		public FabricData FabricData
		{
			get { return m_ClothingData.Fabric; }
			set { m_ClothingData.Fabric = value; }
		}

		public FabricDataList FabricsList
		{
			get { return Resources.Load<FabricDataList>(FABRIC_LIST_PATH); }
		}

		/// <summary>
		/// The character wearing the item; set by the creator's context.
		/// </summary>
		public CharacterPartCache Character
		{
			get { return m_Character; }
			set { m_Character = value; }
		}
		#endregion

		#region Public methods
		/// <summary>
		/// Goes on editing a copy of the saved item of that ID; false, keeping the item as it is,
		/// when no item has it.
		/// </summary>
		public bool TryLoadClothing(string id)
		{
			ClothingData data = CatalogueManager.Instance.Load(id);
			if (data == null)
			{
				return false;
			}
			m_ClothingData = new ClothingData(data.Serialize());
			return true;
		}

		/// <summary>
		/// Puts the item as it now is on the character.
		/// </summary>
		public void RefreshVisuals()
		{
			if (m_Character != null)
			{
				CharacterDressUp.Instance.PutOnClothing(m_Character, m_ClothingData);
			}
		}

		/// <summary>
		/// The bounds of the item on the character; the character's place when it shows none.
		/// </summary>
		public Bounds GetClothingBounds()
		{
			Bounds? bounds = m_Character != null ? CharacterDressUp.Instance.GetBoundsOfType(m_Character, ClothingCategory) : null;
			return bounds ?? new Bounds(m_Character != null ? m_Character.transform.position : Vector3.zero, Vector3.zero);
		}
		#endregion
	}
}
