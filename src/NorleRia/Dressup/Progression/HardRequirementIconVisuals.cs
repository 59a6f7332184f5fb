using System;
using System.Collections.Generic;
using UnityEngine;

using TelraTia.Extensions;

using NorleRia.Dressup;
using NorleRia.Dressup.Progression.VFX;

using NorleRia.Inventory;

using NorleRia.Utilities;

namespace NorleRia.Dressup.Progression
{
	/// <summary>
	/// Visuals for a hard requirement icon.
	/// </summary>
    public class HardRequirementIconVisuals : MonoBehaviour
	{
		#region Constants
		/// <summary>
		/// The format to generate the sprite name for the current icon type.
		/// </summary>
		private const string ICON_SPRITE_FORMAT = "IconType_{0}";

		/// <summary>
		/// Main texture property name.
		/// </summary>
		private const string MAIN_TEXTURE_PROPERTY = "_ColourTex";

		/// <summary>
		/// NumOfCol Spritesheet property name.
		/// </summary>
		private const string NUM_OF_COL_PROPERTY = "_Columns";
		#endregion

		#region Inspector Members

		[Header("Assets")]
		/// <summary>
		/// Colour icon sprite.
		/// </summary>
		[SerializeField]
		private AtlasSprite m_Icon;

		/// <summary>
		/// Outline icon sprite.
		/// </summary>
		[SerializeField]
		private AtlasSprite m_Outline;

		[Header("VFX")]
		/// <summary>
		/// The vfx component for success.
		/// </summary>
		[SerializeField]
		private VFXController m_SuccessVFXController;

		/// <summary>
		/// The vfx component for the hint shimmer.
		/// </summary>
		[SerializeField]
		private VFXController m_HintVFXController;
		#endregion

		#region Members
		/// <summary>
		/// Whether the hard requirement was completed at the last update.
		/// </summary>
		private bool m_WasCompleted;

		/// <summary>
		/// Whether the hard requirement was completed this update
		/// </summary>
		private bool m_IsCompleted;

		/// <summary>
		/// Action to call when the success vfx is completed.
		/// </summary>
		private Action m_OnHardRequirementVFXCompleted;
		#endregion

        #region Properties
		/// <summary>
		/// Whether you should can show the hint on this hard requirement.
		/// </summary>
        public bool CanShowHint
        {
            // The hint is offered only while the requirement is not chosen. This reads the latest
            // UpdateChosen value, not the state last applied in LateUpdate.
            get { return !m_IsCompleted; }
        }

		/// <summary>
		/// Returns the clothing category given the subcategory.
		/// </summary>
        public eClothingCategory ClothingCategory
        {
            get { return m_ClothingCategory; }
        }

		/// <summary>
		/// The category button that represents the inventory browser category.
		/// </summary>
        public CategoryButton CategoryButton
        {
            get { return m_CategoryButton; }
        }

		/// <summary>
		/// Returns the bounds of the current hard requirement sprite.
		/// </summary>
        public Bounds SpriteBounds
        {
            // World-space bounds of the outline renderer, so the icon's position and scale are
            // already included.
            get { return m_Outline.MeshRenderer.bounds; }
        }
        #endregion

		#region Private Member Data
		/// <summary>
		/// Button control.
		/// </summary>
        [Header("Button")]
        [SerializeField]
        private CategoryButton m_CategoryButton;

		/// <summary>
		/// Visuals to toggle on that are active on equip.
		/// </summary>
        [SerializeField]
        List<GameObject> m_ActiveOnEquip = new List<GameObject>();

		/// <summary>
		/// Visuals to toggle on that are inactive on equip.
		/// </summary>
        [SerializeField]
        List<GameObject> m_InactiveOnEquip = new List<GameObject>();

		/// <summary>
		/// All the sprites of the current hard requirement.
		/// </summary>
        private List<AtlasSprite> m_AllSprites = new List<AtlasSprite>();

		/// <summary>
		/// Reference to the current clothing category.
		/// </summary>
        private eClothingCategory m_ClothingCategory = eClothingCategory.NONE;
        #endregion

        #region MonoBehaviour Messages
        /// <summary>
		/// Updates the completed state.
		/// </summary>
        private void LateUpdate()
        {
            // Visual changes happen here, not in UpdateChosen, so several calls in one frame
            // collapse to the last value. Each false-to-true change replays the success effect, so
            // its callback can run more than once if the item is removed and worn again.
            UpdateCompletedState();
        }
		#endregion

        #region Interface
        /// <summary>
		/// Initializes the hard requirement visuals.
		/// </summary>
		/// <param name="subCategory">The current hard requirement subcategory.</param>
		/// <param name="onHardRequirementVFXCompleted">The action to call when the vfx is done completing.</param>
        public void Initialize(string subCategory, Action onHardRequirementVFXCompleted = null)
		{
			// Set the clothing category first
			// Required to correctly set the button color later
			m_ClothingCategory = TagManager.GetClothingCategory(subCategory);

			// Set the appropriate icon
			m_Icon.SwitchSprite(string.Format(ICON_SPRITE_FORMAT, subCategory.EnumToAssetName()));

			// Store the callback
            m_OnHardRequirementVFXCompleted = onHardRequirementVFXCompleted;

            // Reset the success effect so an icon reused for a new requirement starts from its
            // unplayed state.
            m_SuccessVFXController.Initialize();

            // Start in the not-equipped look, with no completion seen yet; the equipped look comes
            // only from a false-to-true change seen in LateUpdate.
            m_WasCompleted = false;
            m_IsCompleted = false;
            ToggleOnEquip(false);

			// If we have manually set the category button, initialize it,
			// otherwise set the sprites colors here
            if (m_CategoryButton != null)
			{
				// Set the category button
                m_CategoryButton.Initialize(m_ClothingCategory, subCategory, true);
            }
			else
			{
				// Get all the sprites
                GetComponentsInChildren<AtlasSprite>(true, m_AllSprites);
				// and reset their color
				for (int i=0; i<m_AllSprites.Count; i++)
				{
					// m_AllSprites was filled including inactive children, so visuals just
					// switched off by ToggleOnEquip are coloured too and look right when shown
					// later.
					ColorRampClothingCategory.SetButtonColour(m_AllSprites[i], m_ClothingCategory);
				}
			}
        }

		/// <summary>
		/// Update when the hard requirement has beeen completed. 
		/// </summary>
		/// <param name="isChosen">Whether the item required is equipped.</param>
        public void UpdateChosen(bool isChosen)
        {
            // Only the flag is stored here; LateUpdate compares it with the previous frame's
            // value.
            m_IsCompleted = isChosen;
        }

		/// <summary>
		/// Plays the hint effect.
		/// </summary>
		/// <param name="onDone">The optional callback when the effect is complete.</param>
        public void PlayHint(Action onDone = null)
        {
			// Check to avoid null reference exception
            if (m_HintVFXController != null)
            {
                // Reset before playing so a shimmer that is already running restarts from the
                // beginning.
                m_HintVFXController.Initialize();
                m_HintVFXController.PlayEffect(onDone);
            }
        }

		/// <summary>
		/// Stops the hint effect.
		/// </summary>
        public void StopHint()
        {
			// Check to avoid null reference exception
            if (m_HintVFXController != null)
            {
                // Stopping is done by resetting the controller.
                m_HintVFXController.Initialize();
            }
        }
		#endregion

        #region Private Implementation
        /// <summary>
		/// Updates the current completion state.
		/// </summary>
        private void UpdateCompletedState()
        {
			// If state has changed to completed from uncompleted
            if (m_IsCompleted && !m_WasCompleted)
            {
				// Ensure the state to on equip
                ToggleOnEquip(true);

				// Then play the success vfx
                m_SuccessVFXController.PlayEffect(m_OnHardRequirementVFXCompleted);
            }
			// else if state has changed to uncompleted from completed
			else if (!m_IsCompleted && m_WasCompleted)
			{
				// Ensure to state to equip
				ToggleOnEquip(false);

				// Reset the success vfx
                m_SuccessVFXController.Initialize();
			}

			// Store the completed state for the next update
            m_WasCompleted = m_IsCompleted;
        }

		/// <summary>
		/// Sets the new on equip state.
		/// </summary>
		/// <param name="isEquipped">Whether the item was equip this round.</param>
        private void ToggleOnEquip(bool isEquipped)
        {
			// Toggle on equip visuals
            for (int i=0; i<m_ActiveOnEquip.Count; i++)
            {
                // Both lists are driven by the same flag with opposite values, and every entry
                // must be non-null.
                m_ActiveOnEquip[i].SetActive(isEquipped);
            }

			// Toggle off equip visuals
            for (int i=0; i<m_InactiveOnEquip.Count; i++)
            {
                m_InactiveOnEquip[i].SetActive(!isEquipped);
            }
        }
		#endregion
	}
}
