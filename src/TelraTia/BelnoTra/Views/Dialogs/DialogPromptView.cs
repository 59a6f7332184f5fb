/*
 * Fills a dialog from the parameters DialogBuilder.ShowDialog built and routes its two buttons
 * back to that builder. Texts are read under the NorleRiaDialogPopup keys, and a missing key hides
 * its label. The confirm button calls the builder's Confirm and the close button its Cancel, each
 * after removing both button handlers.
 */
using System.Collections.Generic;
using UnityEngine;

namespace TelraTia.BelnoTra.Views.Dialogs
{
    /// <summary>
    /// A dialog shown by a DialogBuilder: a title, a message, a confirm button and a close button
    /// that is shown when the builder asks for it. The buttons answer the builder.
    /// </summary>
    public class DialogPromptView : View
    {
        #region Constants

        public const string BUILDER_PARAMETER = "DIALOG_BUILDER";

        #endregion

        #region Fields

        [SerializeField]
        private LocalizedText m_TitleText = null;
        [SerializeField]
        private LocalizedText m_MessageText = null;
        [SerializeField]
        private LocalizedText m_ConfirmButtonText = null;
        [SerializeField]
        private UIButton m_ConfirmButton = null;
        [SerializeField]
        private UIButton m_CloseButton = null;

        private DialogBuilder m_Builder;

        #endregion

        #region View overrides

        public override void OnViewLoaded(Dictionary<string, object> parameters)
        {
            base.OnViewLoaded(parameters);

            // Without a builder, the close button stays hidden and taps answer nothing.
            m_Builder = parameters.ContainsKey(BUILDER_PARAMETER) ? parameters[BUILDER_PARAMETER] as DialogBuilder : null;
            SetText(m_TitleText, parameters, NorleRiaDialogPopup.TITLE_PARAMETER);
            SetText(m_MessageText, parameters, NorleRiaDialogPopup.MESSAGE_PARAMETER);
            // ShowDialog puts the cancel text here when no confirm text is set, so this one button
            // may carry either text.
            SetText(m_ConfirmButtonText, parameters, NorleRiaDialogPopup.CONFIRM_TEXT_PARAMETER);
            m_CloseButton.gameObject.SetActive(m_Builder != null && m_Builder.IsCloseButtonActive);

            m_ConfirmButton.ButtonFiredResponse += OnConfirm;
            m_CloseButton.ButtonFiredResponse += OnClose;
        }

        #endregion

        #region Private methods

        /// <summary>
        /// A text missing from the parameters hides its label.
        /// </summary>
        private static void SetText(LocalizedText label, Dictionary<string, object> parameters, string key)
        {
            if (parameters.ContainsKey(key))
            {
                // A value that is not a string reaches the label as null.
                label.UpdateText(parameters[key] as string);
            }
            else
            {
                label.gameObject.SetActive(false);
            }
        }

        private void OnConfirm()
        {
            // The handlers come off before the builder runs, so a tap on either button during or
            // after its events does nothing.
            StopListening();
            if (m_Builder != null)
            {
                m_Builder.Confirm();
            }
        }

        private void OnClose()
        {
            StopListening();
            if (m_Builder != null)
            {
                // Cancel raises Cancelled and then Closed, unlike Confirm, which raises Confirmed
                // alone.
                m_Builder.Cancel();
            }
        }

        /// <summary>
        /// The dialog answers once.
        /// </summary>
        private void StopListening()
        {
            m_ConfirmButton.ButtonFiredResponse -= OnConfirm;
            m_CloseButton.ButtonFiredResponse -= OnClose;
        }

        #endregion
    }
}
