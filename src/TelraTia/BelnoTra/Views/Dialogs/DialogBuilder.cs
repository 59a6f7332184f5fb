using System;
using System.Collections.Generic;

namespace TelraTia.BelnoTra.Views.Dialogs
{
    /// <summary>
    /// Collects a dialog's texts and callbacks, then shows it through the flow's dialog prompt.
    /// The prompt has one button: it confirms when a confirm text is set, else it cancels.
    /// </summary>
    public class DialogBuilder
    {
        #region Constants

        private const string SHOW_DIALOG_ACTION = "GO_TO_NORLERIA_DIALOG_PROMPT";

        #endregion

        #region Events

        public event Action Confirmed;

        public event Action Cancelled;

        public event Action Closed;

        #endregion

        #region Properties

        /// <summary>
        /// Whether the texts are localization keys.
        /// </summary>
        public bool IsLocalized { get; set; }

        public string TitleText { get; set; }

        public string MessageText { get; set; }

        public string ConfirmButtonText { get; set; }

        public string CancelButtonText { get; set; }

        #endregion

        #region Public methods

        public bool ShowDialog()
        {
            bool isConfirm = !string.IsNullOrEmpty(ConfirmButtonText);
            Action onClose = () =>
            {
                Action answer = isConfirm ? Confirmed : Cancelled;
                if (answer != null)
                {
                    answer();
                }
                if (Closed != null)
                {
                    Closed();
                }
            };

            Dictionary<string, object> parameters = new Dictionary<string, object>();
            AddText(parameters, NorleRiaDialogPopup.TITLE_PARAMETER, TitleText);
            AddText(parameters, NorleRiaDialogPopup.MESSAGE_PARAMETER, MessageText);
            AddText(parameters, NorleRiaDialogPopup.CONFIRM_TEXT_PARAMETER, isConfirm ? ConfirmButtonText : CancelButtonText);
            parameters.Add(NorleRiaDialogPopup.CLOSE_ACTION_PARAMTER, onClose);

            return SingletonComponent<FlowManager>.Instance.TriggerAction(SHOW_DIALOG_ACTION, parameters);
        }

        #endregion

        #region Private methods

        private void AddText(Dictionary<string, object> parameters, string key, string text)
        {
            if (!string.IsNullOrEmpty(text))
            {
                parameters.Add(key, IsLocalized ? LocalizationManager.Instance.GetLocalizedString(text) : text);
            }
        }

        #endregion
    }
}
