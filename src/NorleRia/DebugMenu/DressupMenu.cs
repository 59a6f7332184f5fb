/*
 * Debug page for the dress-up screen. It advances the progression's next requirement, flips the
 * clothing-name display and flips the static UnlockFreeClothing flag, showing that flag's value as
 * True or False.
 */
using NorleRia.Dressup.Clothing;
using NorleRia.Dressup.Progression;
using UnityEngine;
using UnityEngine.UI;

namespace NorleRia.DebugMenu
{
    public class DressUpMenu : DebugSubMenu
    {
        private const string UNLOCK_CLOTHING_FORMAT = "Unlock Free Clothing: {0}";

        [SerializeField]
        private Button m_CompleteNextButton, m_ToggleClothingNames;
        [SerializeField]
        private Text m_UnlockClothingText;

        private DressUpProgressionVisuals m_DressUpProgressionVisuals;

        protected override string DebugTag { get { return "DRESS_UP_DEBUG"; } }

        /// <summary>
        /// The flag is static, so its value is shared by every instance of this menu and kept
        /// between openings.
        /// </summary>
        public static bool UnlockFreeClothing { get; set; }

        public override void Initialize()
        {
            base.Initialize();
            
            // The progression view is looked up only here, so one created after the menu opens is
            // not found until Initialize runs again. With none found, the complete button is
            // disabled and CompleteNextRequirement does nothing.
            m_DressUpProgressionVisuals = FindObjectOfType<DressUpProgressionVisuals>();
            
            m_UnlockClothingText.text = string.Format(UNLOCK_CLOTHING_FORMAT, UnlockFreeClothing.ToString());

            if (m_DressUpProgressionVisuals == null)
            {
                m_CompleteNextButton.enabled = false;
            }
        }

        public void CompleteNextRequirement()
        {
            if (m_DressUpProgressionVisuals != null)
            {
                m_DressUpProgressionVisuals.DebugCompleteNext();
            }
        }

        public void ToggleClothingNames()
        {
            InventoryContainer.DisplayClothingNames = !InventoryContainer.DisplayClothingNames;
        }

        public void ToggleUnlockClothing()
        {
            UnlockFreeClothing = !UnlockFreeClothing;

            m_UnlockClothingText.text = string.Format(UNLOCK_CLOTHING_FORMAT, UnlockFreeClothing.ToString());
        }
    }
}
