/*
 * The sticker list loaded in setup fills the dropdown in the same order, so the dropdown's index
 * picks the sticker to add. Clearing removes the click listener that setup added and leaves the
 * button disabled until the next setup. On Save, the manager's placed stickers replace the item's
 * decoration before the catalogue saves it, and only then does the base step move on.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace NorleRia.Dressup.Clothing.ClothingCreator
{
	/// <summary>
	/// Last step: puts the item's stickers back on their anchors, places the chosen sticker on the
	/// item through the sticker manager, and on Save writes the placed stickers into the item and
	/// saves it.
	/// </summary>
	public class ClothingCreatorStickerSelectionState : ClothingCreatorState
	{
		private const string STICKER_LIST_PATH = "ScriptableObjects/JALVIZA/Clothing Creator/StickerList";

		[SerializeField]
		private ClothingStickerManager m_StickerManager;
		[SerializeField]
		private Dropdown m_StickerDropdown;
		[SerializeField]
		private Button m_AddStickerButton;

		private List<DecorationAndStickerData> m_Stickers = new List<DecorationAndStickerData>();

		protected override string StateSubtitleText
		{
			get { return "Stickers"; }
		}

		protected override string NextButtonText
		{
			get { return "Save"; }
		}

		public override string GetPreviousStateId()
		{
			return eClothingCreatorStateId.FABRIC_SELECTION_STATE;
		}

		protected override void SetupUI()
		{
			base.SetupUI();
			// Emptying the manager first stops stickers from an earlier visit to this step piling
			// up beside the item's saved ones.
			m_StickerManager.DeleteAllStickers();
			ClothingCreator.ClothingData.Decoration.ForEach(m_StickerManager.AddExistingSticker);
			m_Stickers = new List<DecorationAndStickerData>(Resources.Load<StickerDataList>(STICKER_LIST_PATH).Data);
			LoadDropdown(m_StickerDropdown, m_Stickers.ConvertAll(x => x.ID));
			m_AddStickerButton.interactable = true;
			m_AddStickerButton.onClick.AddListener(OnAddStickerClicked);
		}

		protected override void ClearUI()
		{
			base.ClearUI();
			ClearDropdown(m_StickerDropdown);
			if (m_AddStickerButton != null)
			{
				m_AddStickerButton.interactable = false;
				m_AddStickerButton.onClick.RemoveListener(OnAddStickerClicked);
			}
		}

		protected override void OnNextButtonClicked()
		{
			// Clearing before adding means removed stickers drop out of the item and kept ones are
			// not listed twice.
			ClothingCreator.ClothingData.Decoration.Clear();
			ClothingCreator.ClothingData.Decoration.AddRange(m_StickerManager.ActiveStickers);
			CatalogueManager.Instance.SaveClothingData(ClothingCreator.ClothingData);
			base.OnNextButtonClicked();
		}

		private void OnAddStickerClicked()
		{
			// The dropdown's value indexes m_Stickers, because SetupUI filled the dropdown from
			// that list in order.
			m_StickerManager.AddSticker(m_Stickers[m_StickerDropdown.value]);
		}
	}
}
