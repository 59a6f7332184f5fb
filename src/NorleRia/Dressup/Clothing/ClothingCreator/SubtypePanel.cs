using System.Collections.Generic;
using NorleRia.Dressup.Tags;
using UnityEngine;
using UnityEngine.UI;

namespace NorleRia.Dressup.Clothing.ClothingCreator
{
	/// <summary>
	/// Offers the subtypes of the item's category and writes the chosen one as the item's subtype
	/// tag.
	/// </summary>
	public class SubtypePanel : MonoBehaviour
	{
		#region Fields
		[SerializeField]
		private Dropdown m_SubtypeDropdown;

		private ClothingData m_Data;
		#endregion

		#region Public methods
		public void Initialize(ClothingData data, eClothingCategory category)
		{
			m_Data = data;
			OnCategoryUpdated(category);
		}

		/// <summary>
		/// Lists the category's subtypes; the item keeps its subtype when the category has it, else
		/// takes the first.
		/// </summary>
		public void OnCategoryUpdated(eClothingCategory category)
		{
			List<string> subtypes = TagManager.GetSubtypes(category);
			m_SubtypeDropdown.onValueChanged.RemoveAllListeners();
			m_SubtypeDropdown.ClearOptions();
			m_SubtypeDropdown.AddOptions(subtypes);
			m_SubtypeDropdown.value = Mathf.Max(0, subtypes.IndexOf(m_Data.GetMainSubtype()));
			m_SubtypeDropdown.onValueChanged.AddListener(OnSubtypeChanged);
			if (subtypes.Count > 0)
			{
				OnSubtypeChanged(m_SubtypeDropdown.value);
			}
		}
		#endregion

		#region Private methods
		private void OnSubtypeChanged(int index)
		{
			if (!m_Data.Tags.ContainsKey(eTagCategory.SUBTYPE))
			{
				m_Data.Tags.Add(eTagCategory.SUBTYPE, new List<string>() { string.Empty });
			}
			m_Data.Tags[eTagCategory.SUBTYPE][0] = m_SubtypeDropdown.options[index].text;
		}
		#endregion
	}
}
