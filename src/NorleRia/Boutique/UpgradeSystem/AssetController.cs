namespace NorleRia.Boutique.UpgradeSystem
{
    using System.Collections.Generic;
    using UnityEngine;

    /// <summary>
    /// The boutique's asset controller: it is handed the full list of upgrades before any upgrade
    /// is handed it, and keeps it for the assets they share.
    /// </summary>
    public class AssetController : MonoBehaviour
    {
        /// <summary>
        /// The boutique's upgrades.
        /// </summary>
        private List<BaseUpgrade> m_Upgrades = new List<BaseUpgrade>();

        /// <summary>
        /// Initialize the specified upgrades.
        /// </summary>
        /// <param name="upgrades">Upgrades.</param>
        public void Initialize(List<BaseUpgrade> upgrades)
        {
            m_Upgrades = upgrades;
        }
    }
}
