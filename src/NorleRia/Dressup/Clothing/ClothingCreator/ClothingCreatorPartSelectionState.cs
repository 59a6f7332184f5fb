/*
 * One step of the clothing creator wizard, reached after naming and followed by fabric selection,
 * where the user picks the clothing type, its sprites, a base colour ramp and transparency.
 * SetupUI fills three dropdowns from the current ClothingData and category, initializes the
 * subtype and sprite panels, enables the colour filter and hooks up the toggle. ClearUI reverses
 * each of these so the state can be entered again. Every change handler writes straight into
 * ClothingCreator.ClothingData or ClothingCategory and then calls RefreshVisuals to redraw the
 * preview.
 */
using System;
using System.Collections.Generic;
using NorleRia.Dressup.Tags;
using TelraTia;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;

namespace NorleRia.Dressup.Clothing.ClothingCreator
{
	/// <summary>
	/// Used to enable the creation of the blueprint and tags data constituting the "part" of a clothing object.
	/// </summary>
	public class ClothingCreatorPartSelectionState : ClothingCreatorState
	{
		[UnityEngine.SerializeField]
		Dropdown m_TypeDropdown;

		[UnityEngine.SerializeField]
		SpriteSelectionPanel m_SpritePanel;

		[UnityEngine.SerializeField]
		Dropdown m_SpriteDropdown;

		bool m_IsSpriteDropdownLoaded = false;

		[UnityEngine.SerializeField]
		Toggle m_TransparencyToggle;

        [UnityEngine.SerializeField]
		Dropdown m_ColorDropdown;

		[UnityEngine.SerializeField]
		SubtypePanel m_SubtypePanel;

		[UnityEngine.SerializeField]
		List<UnityEngine.UI.Button> m_Buttons = new List<UnityEngine.UI.Button>();

		protected override string StateSubtitleText
		{
			get
			{
				return "Type, Sprites and Base Colour";
			}
		}

		public override string GetPreviousStateId()
		{
			return eClothingCreatorStateId.NAMING_STATE;
		}
		
		public override string GetNextStateId()
		{
			return eClothingCreatorStateId.FABRIC_SELECTION_STATE;
		}

		protected override void SetupUI()
		{
			base.SetupUI();
			// The filter callback rebuilds the colour dropdown whenever the filters change;
			// Disable in ClearUI stops it.
			m_ClothingCreatorContext.ColourFilter.Enable(OnColourFiltersChanged);
			m_SubtypePanel.Initialize(ClothingCreator.ClothingData, ClothingCreator.ClothingCategory);
			m_SpritePanel.Initialize(ClothingCreator.ClothingData, ClothingCreator.RefreshVisuals);
			LoadTypeDropdown();
			LoadSpriteDropdown();
			LoadColourDropdown();

			for (int i = 0; i < m_Buttons.Count; i++)
			{
				m_Buttons[i].interactable = true;
			}

			m_TransparencyToggle.interactable = true;
			// Set before the listener is added, so loading the saved value does not run
			// OnTransparencyChanged.
			m_TransparencyToggle.isOn = ClothingCreator.ClothingData.IsTransparent;
			m_TransparencyToggle.onValueChanged.AddListener(OnTransparencyChanged);
		}

		protected override void ClearUI()
		{
			base.ClearUI();
			m_ClothingCreatorContext.ColourFilter.Disable();
			ClearDropdown(m_TypeDropdown);
			ClearDropdown(m_SpriteDropdown);
			ClearDropdown(m_ColorDropdown);
			for (int i = 0; i < m_Buttons.Count; i++)
			{
				m_Buttons[i].interactable = false;
			}
			m_TransparencyToggle.interactable = false;
			// Listeners are removed before isOn is reset, so clearing does not write a false
			// transparency tag.
			m_TransparencyToggle.onValueChanged.RemoveAllListeners();
			m_TransparencyToggle.isOn = false;
		}

		void OnTransparencyChanged(bool isOn)
		{
			// The tag is a string list whose first entry holds "True" or "False". A missing entry
			// is created as "False" before that first element is overwritten.
			if(!ClothingCreator.ClothingData.Tags.ContainsKey(eTagCategory.IS_TRANSPARENT))
			{
				ClothingCreator.ClothingData.Tags.Add(eTagCategory.IS_TRANSPARENT, new List<string>() { false.ToString() });
			}
			ClothingCreator.ClothingData.Tags[eTagCategory.IS_TRANSPARENT][0] = isOn.ToString();
			ClothingCreator.RefreshVisuals();
		}

		void OnColourFiltersChanged()
		{
			// The reload selects the current ramp ID again as the starting option.
			ClearDropdown(m_ColorDropdown);
			LoadColourDropdown();
		}

		#region Clothing Type Dropdown

		void LoadTypeDropdown()
		{
			List<string> typeOptions = new List<string>();

			eClothingCategory.ALL.ForEach(x =>
			{
				typeOptions.Add(x.Value);
			});

			LoadDropdown(m_TypeDropdown, typeOptions, ClothingCreator.ClothingCategory.ToString(), OnTypeDropdownValueChanged);
		}

		void OnTypeDropdownValueChanged(int index)
		{
			// Picking the current category again returns early, so the chosen sprites are not
			// wiped.
			if(ClothingCreator.ClothingCategory == m_TypeDropdown.options[index].text)
			{
				return;
			}
			bool wasBottom = ClothingCreator.ClothingCategory.IsBottom;
			ClothingCreator.ClothingCategory = m_TypeDropdown.options[index].text;
			m_SubtypePanel.OnCategoryUpdated(ClothingCreator.ClothingCategory);
			// Sprites are cleared and reloaded unless both the old and the new category are
			// bottoms. PANTS to SKIRT keeps the chosen pieces, while SHIRT to JUMPER or PANTS to
			// DRESS clears the blueprint pieces through the sprite panel.
			if (!wasBottom || !ClothingCreator.ClothingCategory.IsBottom)
			{
				m_SpritePanel.OnCategoryUpdated();
				LoadSpriteDropdown();
			}
			ClothingCreator.RefreshVisuals();
		}

		#endregion

		#region Sprite Dropdown

		void LoadSpriteDropdown()
		{
			if(m_IsSpriteDropdownLoaded)
			{
				ClearDropdown(m_SpriteDropdown);
			}
			// Copied so that the filter below does not alter ClothingMap.SpriteArray.
			List<string> dropdownOptions = new List<string>(ClothingMap.SpriteArray);
			eClothingCategory category = eClothingCategory.GetBroadCategory(ClothingCreator.ClothingCategory);
			if (CharacterUtilities.ENUM_TO_PUPPET_CLOTHING_TYPE.ContainsKey(category))
			{
				// Keeps only sprites whose names start with the broad category's code: SKIRT
				// becomes BOTTOM, so only names beginning with "BO" stay. Categories without a
				// code keep the whole list.
				dropdownOptions.RemoveAll(x => !x.StartsWith(CharacterUtilities.ENUM_TO_PUPPET_CLOTHING_TYPE[category]));
			}
			string startingOption = string.Empty;

			HashSet<string> spriteLookup = new HashSet<string>(ClothingMap.SpriteArray);
			// The first blueprint piece whose ID is a known sprite becomes the selected option.
			for (int i = 0; i < ClothingCreator.ClothingData.BlueprintPieces.Count; i++)
			{
				if (spriteLookup.Contains(ClothingCreator.ClothingData.BlueprintPieces[i].ID))
				{
					startingOption = ClothingCreator.ClothingData.BlueprintPieces[i].ID;
					break;
				}
			}
			//only needed the first time
			if (string.IsNullOrEmpty(startingOption))
			{
				string id = SpriteSelectionPanel.GetDefaultSpriteName(ClothingCreator.ClothingId);
				// Find returns null when no filtered option contains the default name.
				startingOption = dropdownOptions.Find(x => x.Contains(id));
			}

			LoadDropdown(m_SpriteDropdown, dropdownOptions, startingOption, OnSpriteDropdownValueChanged);
			m_IsSpriteDropdownLoaded = true;
		}

		void OnSpriteDropdownValueChanged(int index)
		{
			// The panel ignores sprites already present, so selecting one twice adds a single
			// piece.
			m_SpritePanel.OnSpriteSelected(m_SpriteDropdown.options[index].text);
			ClothingCreator.RefreshVisuals();
		}

		#endregion

		#region Color Dropdown

		void LoadColourDropdown()
		{
			List<string> colorOptions = GetColorRampOptions();

			LoadDropdown(m_ColorDropdown, colorOptions, ClothingCreator.ClothingData.ColorRamp.ID, OnColorValueChanged);
		}

		void OnColorValueChanged(int index)
		{
			// The displayed text is the key into the colour filter. When no ramp is found, the
			// current ramp stays unchanged and an error is logged.
			ColourRampData data = m_ClothingCreatorContext.ColourFilter.GetData(m_ColorDropdown.options[index].text);
			if (data != null && ClothingCreator.ClothingData != null)
			{
				ClothingCreator.ClothingData.ColorRamp = data;
				ClothingCreator.RefreshVisuals();
			}
			else
			{
				Debug.LogError("Error assigning the selected colour ramp data.");
			}
		}

		#endregion
	}
}
