/*
 * Fills the legal dialog from the LegalPopupConfiguration passed under CONFIG_KEY: one link
 * element per configured item, the ESRB logo when ShowESRB is set, and link visibility tied to
 * internet reachability. OnViewLoaded registers the reachability callback and CloseView removes
 * it, so the two calls must be paired.
 */
using System.Collections.Generic;
using Landano.LegalRequirements.Popup.UI;
using TelraTia.BelnoTra.Views.Dialogs;
using UnityEngine;

namespace Landano.LegalRequirements.Popup
{
    public class LegalPromptView : DialogPromptView
    {
        public const string CONFIG_KEY = "LEGAL_CONFIG";

        #region UI Fields

        [Header("Links")]
        [SerializeField] 
        private Transform m_LinkParent;
        [SerializeField] 
        private Transform m_LinkAnchor;
        [SerializeField] 
        private LegalLink m_LinkPrefab;
        
        [Header("Logos")]
        [SerializeField]
        private TelraTia.BelnoTra.BUIImage m_ESRBLogo;

        #endregion

        #region DialogBase overrides

        public override void OnViewLoaded(Dictionary<string, object> parameters)
        {
            base.OnViewLoaded(parameters);

            // If the key is missing or holds another object type, only the base setup runs, and no
            // links, logo state or callback are set.
            if (parameters.ContainsKey(CONFIG_KEY))
            {
                var config = parameters[CONFIG_KEY] as LegalPopupConfiguration;

                if (config != null)
                {
                    SetupElements<LegalLink>(config.Links, m_LinkParent, m_LinkAnchor, m_LinkPrefab);
					
                    if (m_ESRBLogo != null)
                    {
                        m_ESRBLogo.gameObject.SetActive(config.ShowESRB);
                    }

                    // make the legal link only visible if we have desired assets and internet connectivity
                    ToggleLinkVisibility(LandanoInternetReachability.Instance.IsInternetReachable);
                    // The direct call above applies the current state at once; this registration
                    // keeps it updated while the view stays open.
                    LandanoInternetReachability.Instance.RegisterCallback(ToggleLinkVisibility);
                }
            }
        }

        public override void CloseView(Dictionary<string, object> parameters)
        {
            base.CloseView(parameters);

            // we should not need to init this singleton if the view is closing
            if (!LandanoInternetReachability.IsInstanceNull)
            {
                LandanoInternetReachability.Instance.UnRegisterCallback(ToggleLinkVisibility);
            }
        }

        /// <summary>
        /// Toggles the anchor that holds every link, so all links show or hide together while the
        /// parent section stays as it is.
        /// </summary>
        private void ToggleLinkVisibility(bool isVisible)
        {
            m_LinkAnchor.gameObject.SetActive(isVisible);
        }

        #endregion

        /// <summary>
        /// Parents each new element under the anchor with worldPositionStays false, which keeps the
        /// prefab's local layout. With an empty list nothing is created and the whole parent
        /// section is hidden instead.
        /// </summary>
        private static void SetupElements<T> (List<LegalPopupConfiguration.PopupItem> items, Transform elementParent, Transform elementAnchor, T prefab) 
            where T : MonoBehaviour, ILegalPopupUIElement
        {
            if (items.Count > 0)
            {
                for (var i = 0; i < items.Count; i++)
                {
                    var item = items[i];

                    var element = Instantiate(prefab);
                    if (element != null)
                    {
                        element.transform.SetParent(elementAnchor, false);
                        element.Setup(item);
                    }
                }
            }
            else if (elementParent != null)
            {
                elementParent.gameObject.SetActive(false);
            }
        }
    }
}
