namespace NorleRia.Boutique.UpgradeSystem
{
    using UnityEngine;

    /// <summary>
    /// Purchaseable upgrade info: the object shown in this look, the locked box or what the
    /// purchase unlocks.
    /// </summary>
    [System.Serializable]
    public class PurchaseableUpgradeInfo : UpgradeInfo
    {
        /// <summary>
        /// The m_ root.
        /// </summary>
        [SerializeField]
        private GameObject m_Root;

        /// <summary>
        /// Gets the root.
        /// </summary>
        /// <value>The root.</value>
        public GameObject Root
        {
            get { return m_Root; }
        }
    }
}
