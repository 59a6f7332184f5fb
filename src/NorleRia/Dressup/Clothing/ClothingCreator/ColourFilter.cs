using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace NorleRia.Dressup.Clothing.ClothingCreator
{
	/// <summary>
	/// Narrows the colour ramps the creator offers to those whose name holds the typed text; while
	/// enabled, each change of the text is reported.
	/// </summary>
	public class ColourFilter : MonoBehaviour
	{
		#region Constants
		private const string COLOUR_RAMP_LIST_PATH = "ScriptableObjects/JALVIZA/Clothing Creator/ColourRampList";
		#endregion

		#region Fields
		[SerializeField]
		private InputField m_NameFilter;
		#endregion

		#region Properties
		/// <summary>
		/// The IDs of the ramps that pass the filter, in the list's order.
		/// </summary>
		public List<string> ColourRampOptions
		{
			get
			{
				string filter = m_NameFilter != null ? m_NameFilter.text : string.Empty;
				var options = new List<string>();
				foreach (ColourRampData data in ColourRampList.Data)
				{
					if (data.RampName.IndexOf(filter, StringComparison.OrdinalIgnoreCase) >= 0)
					{
						options.Add(data.ID);
					}
				}
				return options;
			}
		}

		private static ColourRampDataList ColourRampList
		{
			get { return Resources.Load<ColourRampDataList>(COLOUR_RAMP_LIST_PATH); }
		}
		#endregion

		#region Public methods
		public void Enable(Action onFiltersChanged)
		{
			if (m_NameFilter != null)
			{
				m_NameFilter.interactable = true;
				m_NameFilter.onValueChanged.AddListener(text => onFiltersChanged());
			}
		}

		public void Disable()
		{
			if (m_NameFilter != null)
			{
				m_NameFilter.interactable = false;
				m_NameFilter.onValueChanged.RemoveAllListeners();
			}
		}

		/// <summary>
		/// The ramp of that ID; null when there is none.
		/// </summary>
		public ColourRampData GetData(string id)
		{
			return ColourRampList.GetData(id);
		}
		#endregion
	}
}
