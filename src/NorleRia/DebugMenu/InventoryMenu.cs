/*
 * Debug page whose one action flips the static InventoryContainer.DisplayClothingNames flag, the
 * same toggle DressUpMenu offers.
 */
using NorleRia.Dressup.Clothing;
using UnityEngine;
using UnityEngine.UI;

namespace NorleRia.DebugMenu
{
    public class InventoryMenu : DebugSubMenu
    {
        [SerializeField]
        private Button m_ToggleClothingNames;

        protected override string DebugTag { get { return "INVENTORY_DEBUG"; } }

        public void ToggleClothingNames()
        {
            InventoryContainer.DisplayClothingNames = !InventoryContainer.DisplayClothingNames;
        }
    }
}
