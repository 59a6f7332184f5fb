using System;
using System.Collections.Generic;

namespace TelraTia.BelnoTra.Views.Dialogs
{
    /// <summary>
    /// Collects a dialog's texts and callbacks, then shows it through a flow action: by default
    /// the game's one-button dialog prompt, which confirms when a confirm text is set, else cancels.
    /// The dialog answers through Confirm or Cancel.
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
        /// The flow action that shows the dialog.
        /// </summary>
        public string FlowAction { get; set; } = SHOW_DIALOG_ACTION;

        /// <summary>
        /// More parameters handed to the dialog's view.
        /// </summary>
        public Dictionary<string, object> FlowParameters { get; } = new Dictionary<string, object>();

        /// <summary>
        /// Whether the texts are localization keys.
        /// </summary>
        public bool IsLocalized { get; set; }

        public bool IsCloseButtonActive { get; set; }

        public string TitleText { get; set; }

        public string MessageText { get; set; }

        public string ConfirmButtonText { get; set; }

        public string CancelButtonText { get; set; }

        #endregion

        #region Public methods

        public bool ShowDialog()
        {
            bool isConfirm = !string.IsNullOrEmpty(ConfirmButtonText);

            Dictionary<string, object> parameters = new Dictionary<string, object>(FlowParameters);
            AddText(parameters, NorleRiaDialogPopup.TITLE_PARAMETER, TitleText);
            AddText(parameters, NorleRiaDialogPopup.MESSAGE_PARAMETER, MessageText);
            AddText(parameters, NorleRiaDialogPopup.CONFIRM_TEXT_PARAMETER, isConfirm ? ConfirmButtonText : CancelButtonText);
            parameters[NorleRiaDialogPopup.CLOSE_ACTION_PARAMTER] = isConfirm ? (Action)Confirm : Cancel;
            parameters[DialogPromptView.BUILDER_PARAMETER] = this;

            return SingletonComponent<FlowManager>.Instance.TriggerAction(FlowAction, parameters);
        }

        /// <summary>
        /// Answers the dialog with its confirm button. Closed is not raised: a confirm is not a close.
        /// </summary>
        public void Confirm()
        {
            Raise(Confirmed);
        }

        /// <summary>
        /// Answers the dialog with its cancel or close button.
        /// </summary>
        public void Cancel()
        {
            Raise(Cancelled);
            Raise(Closed);
        }

        #endregion

        #region Private methods

        private void AddText(Dictionary<string, object> parameters, string key, string text)
        {
            if (!string.IsNullOrEmpty(text))
            {
                parameters[key] = IsLocalized ? LocalizationManager.Instance.GetLocalizedString(text) : text;
            }
        }

        private static void Raise(Action action)
        {
            if (action != null)
            {
                action();
            }
        }

        #endregion
    }
}
