using TelraTia.UnityIAP;
using TelraTia.UnityIAP.Products;
using UnityEngine;
using UnityEngine.UI;

namespace TelraTia.StoreFront
{
    /// <summary>
    /// One pack of the store scene: shows its product's title and price, and whether the player
    /// owns it.
    /// </summary>
    public class StorePackController : MonoBehaviour
    {
        #region Fields

        [Tooltip("The ID or store-specific ID of the pack's product.")]
        [SerializeField]
        private string m_ProductID = string.Empty;

        [SerializeField]
        private Text m_TitleText = null;

        [SerializeField]
        private Text m_PriceText = null;

        [Tooltip("Shown once the player owns the pack.")]
        [SerializeField]
        private GameObject m_PurchasedVisual = null;

        #endregion

        #region Unity methods

        protected virtual void Start()
        {
            Store.PurchaseSucceeded += OnPurchaseSucceeded;
            UpdatePackVisual();
        }

        protected virtual void OnDestroy()
        {
            Store.PurchaseSucceeded -= OnPurchaseSucceeded;
        }

        #endregion

        #region Protected methods

        /// <summary>
        /// Redraws the pack from its product; a product the store does not know shows empty texts
        /// and is not owned.
        /// </summary>
        protected void UpdatePackVisual()
        {
            StoreProduct product = Store.Instance.GetProduct(m_ProductID);

            if (m_TitleText != null)
            {
                m_TitleText.text = product != null ? product.Metadata.Title : string.Empty;
            }
            if (m_PriceText != null)
            {
                m_PriceText.text = product != null ? product.Metadata.PriceString : string.Empty;
            }
            if (m_PurchasedVisual != null)
            {
                m_PurchasedVisual.SetActive(product != null && product.HasReceipt);
            }
        }

        #endregion

        #region Private methods

        private void OnPurchaseSucceeded(StoreProduct product)
        {
            if (product.ID == m_ProductID || product.StoreSpecificID == m_ProductID)
            {
                UpdatePackVisual();
            }
        }

        #endregion
    }
}
