/*
 * Opens the link's URL in a native web view when pressed. Before that it logs a LINK_PRESSED event
 * whose "Link" parameter is the label currently shown.
 */
using System.Collections.Generic;
using Landano.LegalRequirements.Popup.Telemetry;
using TelraTia.BelnoTra;
using TelraTia.NativeUtilities;
using TelraTia.NativeUtilities.NativeWebView;
using UnityEngine;

namespace Landano.LegalRequirements.Popup.UI
{
    public class OpenLinkButtonEffect : BUIButtonEffect
    {
        #region Public Propertes

        /// <summary>
        /// LegalLink.Setup overwrites the serialized URL at runtime, so the inspector value only
        /// holds until setup runs.
        /// </summary>
        public string URL
        {
            get
            {
                return m_URL;
            }
            set
            {
                m_URL = value;
            }
        }

        #endregion

        #region BUIButtonEffect overrides

        protected override void OnButtonPressed (IBUIButton button)
        {
            // The displayed, localized text is logged rather than the key, so reports show the
            // label as the player saw it.
            var text = m_Text.text;
            var parameters = new Dictionary<string, string>();
            parameters.Add(LINK_PRESSED_PARAM, text);

            LegalPopupTelemetry.LogEvent(LegalPopupTelemetry.Events.LINK_PRESSED, parameters);

            NativeWebViewManager.Instance.OpenNativeWebView(m_URL);
        }

        #endregion

        #region Constants

        private const string LINK_PRESSED_PARAM = "Link";

        #endregion

        #region UI Fields

        [SerializeField] 
        private string m_URL;
        [SerializeField]
        private TelraTia.BelnoTra.BUIText m_Text;

        #endregion
    }
}
