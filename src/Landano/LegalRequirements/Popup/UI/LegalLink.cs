/*
 * Sets up one legal link from a PopupItem: the localized label, the address its button opens and
 * an underline sized to the label.
 */
using TelraTia.BelnoTra;
using UnityEngine;

namespace Landano.LegalRequirements.Popup.UI
{
    public class LegalLink : MonoBehaviour, ILegalPopupUIElement
    {
        #region ILegalPopupUIElement implementation

        public void Setup(LegalPopupConfiguration.PopupItem item)
        {
            m_Text.Value = LocalizationManager.Instance.GetLocalizedString(item.TextKey);
            m_ButtonEffect.URL = item.URL;

            // Read after the text is assigned, so the width fits the new label. For example, a
            // width of 120 draws the underline from x = -60 to 60 at y = 5.
            var textWidth = m_Text.preferredWidth;
            if (m_UnderlineRenderer != null)
            {
                m_UnderlineRenderer.SetPosition(0, new Vector3(-textWidth * 0.5f, 5f, -1f));
                m_UnderlineRenderer.SetPosition(1, new Vector3(textWidth * 0.5f, 5f, -1f));
            }
        }

        #endregion

        #region UI Fields

        [SerializeField]
        private BUIText m_Text;
        [SerializeField]
        private OpenLinkButtonEffect m_ButtonEffect;
        [SerializeField]
        private LineRenderer m_UnderlineRenderer;

        #endregion
    }
}
