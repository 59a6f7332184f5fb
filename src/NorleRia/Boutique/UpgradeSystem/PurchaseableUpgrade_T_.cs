namespace NorleRia.Boutique.UpgradeSystem
{
    using Dressup;
    using Purchasing;
    using UnityEngine;

    /// <summary>
    /// Purchaseable upgrade: it shows its upgraded info once the store's pack that unlocks its
    /// clothing category is bought, and its base info until then.
    /// </summary>
    public class PurchaseableUpgrade<T> : Upgrade<T> where T : PurchaseableUpgradeInfo
    {
        /// <summary>
        /// The m_ category.
        /// </summary>
        [Header("Purchase")]
        [SerializeField]
        [TypeSafeEnum(typeof(eClothingCategory))]
        private string m_Category;

        /// <summary>
        /// Applies the visual.
        /// </summary>
        public override void ApplyVisual()
        {
            base.ApplyVisual();

            // Only the current look's object is shown.
            m_BaseInfo.Root.SetActive(m_CurrentInfo == m_BaseInfo);
            m_UpgradedInfo.Root.SetActive(m_CurrentInfo == m_UpgradedInfo);
        }

        /// <summary>
        /// Gets the current info.
        /// </summary>
        /// <returns>The current info.</returns>
        protected override T GetCurrentInfo()
        {
            // The purchase, not the fame, decides the look.
            return StoreUtilities.IsUnlocked(m_Category) ? m_UpgradedInfo : m_BaseInfo;
        }
    }
}
