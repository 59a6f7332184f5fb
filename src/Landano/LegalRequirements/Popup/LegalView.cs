/*
 * Decides, when the view opens, whether the legal popup is due. If it is, the popup is shown as a
 * dialog; if not, the flow moves straight on to the action passed in NEXT_ACTION. Only confirming
 * records the app version and message key the popup was shown for. Closing continues the flow
 * without recording anything, so the popup is still due next time. ShouldShowCurrentPopup compares
 * those saved values with the live ones.
 */
using Landano.LegalRequirements.Popup.Telemetry;
using TelraTia.BelnoTra.Views.Dialogs;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Landano.LegalRequirements.Popup
{
    public class LegalView : View
    {
        #region DialogBase overrides

        protected override void OnViewOpened()
        {
            base.OnViewOpened();

            // Read before deciding, because both the dialog path and the skip path finish through
            // OnClose, which triggers this action.
            m_ActionKey = (string)FlowManager.Instance.CurrentView.GetParameter(NEXT_ACTION_KEY);
            if (ShouldShowPopup())
            {
                var builder = new DialogBuilder();
                builder.FlowAction = ACTION_KEY;
                builder.IsLocalized = true;
                builder.TitleText = LegalRequirementsInitializer.Configuration.TitleKey;
                builder.MessageText = LegalRequirementsInitializer.Configuration.MessageKey;
                builder.IsCloseButtonActive = LegalRequirementsInitializer.Configuration.ShowCloseButton;
                builder.Closed += OnClose;
                builder.Confirmed += OnConfirmed;

                // LegalPromptView reads the configuration back under this key to build its links
                // and ESRB logo.
                builder.FlowParameters.Add(LegalPromptView.CONFIG_KEY, LegalRequirementsInitializer.Configuration);

                LegalPopupTelemetry.LogEvent(LegalPopupTelemetry.Events.POPUP_SHOWN);

                builder.ShowDialog();
            }
            else
            {
                OnClose();
            }
        }

        private void SaveLastShown()
        {
            SaveManager.Instance.Save(SaveKeys.LAST_SHOWN_APP_VERSION, Application.version);
            SaveManager.Instance.Save(SaveKeys.LAST_SHOWN_CONFIG_KEY, LegalRequirementsInitializer.Configuration.MessageKey);
        }

        /// <summary>
        /// The popup is due when either the running app version or the configured MessageKey
        /// differs from what was saved on the last confirm. With "2.0"/"TOS_A" saved, app version
        /// "2.1" shows it, and so does version "2.0" with key "TOS_B".
        /// </summary>
        private bool ShouldShowCurrentPopup()
        {
            var shouldShow = false;

            var prevLastShownVersion = SaveManager.Instance.Load(SaveKeys.LAST_SHOWN_APP_VERSION, string.Empty);
            var prevLastShownConfigKey = SaveManager.Instance.Load(SaveKeys.LAST_SHOWN_CONFIG_KEY, string.Empty);

            if (Application.version != prevLastShownVersion ||  // New App Version?
                prevLastShownConfigKey != LegalRequirementsInitializer.Configuration.MessageKey) // New config live?
            {
                shouldShow = true;
            }
        
            return shouldShow;
        }

        /// <summary>
        /// Every condition must hold, except that an internal device with InternalForceShow set
        /// always shows the popup. Without a configuration the popup is skipped.
        /// </summary>
        private bool ShouldShowPopup()
        {
            // The && chain stops at the first false, so a null configuration is never dereferenced
            // below.
            var shouldShow = (LegalRequirementsInitializer.Configuration != null);
            shouldShow = shouldShow && LegalRequirementsInitializer.Configuration.Enabled;
            shouldShow = shouldShow && HasLocalizedString(LegalRequirementsInitializer.Configuration.MessageKey);
            shouldShow = shouldShow && this.ShouldShowCurrentPopup();

            if (LegalRequirementsInitializer.Configuration != null && IsInternalDevice() && LegalRequirementsInitializer.Configuration.InternalForceShow)
            {
                shouldShow = true;
            }

            return shouldShow;
        }

        private static bool IsInternalDevice()
        {
            bool isInternalDevice = false;

            isInternalDevice = HardwareManager.Instance.IsInternalDevice;

            return isInternalDevice;
        }

        /// <summary>
        /// A lookup that comes back empty or identical to the key counts as untranslated, and the
        /// popup is then skipped.
        /// </summary>
        private static bool HasLocalizedString(string key)
        {
            var localizedString = LocalizationManager.Instance.GetLocalizedString(key);

            return !string.IsNullOrEmpty(localizedString) && !string.Equals(key, localizedString);
        }

        private void OnClose()
        {
            // Additive loading keeps the current scene loaded alongside the next one.
            FlowManager.Instance.TriggerAction(m_ActionKey, null, null, LoadSceneMode.Additive);
        }

        /// <summary>
        /// Saving comes before the flow moves on, so the popup counts as seen only after an
        /// explicit confirm.
        /// </summary>
        private void OnConfirmed()
        {
            SaveLastShown();
            OnClose();
        }

        #endregion

        #region Constants

        private class SaveKeys
        {
            public const string LAST_SHOWN_APP_VERSION = "LastShownAppVersion";
            public const string LAST_SHOWN_CONFIG_KEY = "LastShownConfigKey";
        }

        private const string NEXT_ACTION_KEY = "NEXT_ACTION";
        private const string ACTION_KEY = "GO_TO_LEGAL_PROMPT";

        #endregion
        #region Member Variables

        private string m_ActionKey;

        #endregion
    }
}
