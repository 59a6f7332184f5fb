/*
 * Asks the player to confirm a reset through a localized dialog, handing its constructor's actions
 * to SettingsFunctionHandler and calling InvokeActions on confirmation; either button also sends
 * the CLOSE flow action.
 */
using System;

using TelraTia.DataStructures;
using TelraTia.BelnoTra.Views.Dialogs;

using UnityEngine;

namespace TelraTia.Settings.Configurations
{
	/// <summary>
	/// Responsible for invoking delegates that will restore the game state to its defaults.
	/// </summary>
	public class ResetHandler : SettingsFunctionHandler
	{
		#region Constructors

		public ResetHandler(params Action[] actions) : base(actions)
		{
		}

		#endregion

		#region Public Methods

		public void ShowConfirmationPrompt()
		{
			var builder = new DialogBuilder();
			// The three text values set next are the keys held in LocalizationKeys, not display
			// text.
			builder.IsLocalized = true;
			builder.CancelButtonText = LocalizationKeys.CANCEL_BUTTON_TEXT;
			builder.ConfirmButtonText = LocalizationKeys.CONFIRM_BUTTON_TEXT;
			builder.MessageText = LocalizationKeys.MESSAGE_TEXT;
			// Both buttons close the flow; Confirm also calls InvokeActions, subscribed after the
			// close handler.
			builder.Cancelled += TriggerCloseFlowAction;
			builder.Confirmed += TriggerCloseFlowAction;
			builder.Confirmed += InvokeActions;

			builder.ShowDialog();
		}

		/// <summary>
		/// Static because it only forwards the CLOSE constant to TriggerFlowAction and uses no
		/// instance state.
		/// </summary>
		private static void TriggerCloseFlowAction()
		{
			TriggerFlowAction(FlowActions.CLOSE);
		}

		#endregion

		#region Private Classes

		private static class FlowActions
		{
			#region CLOSE

			public const string CLOSE = "CLOSE";

			#endregion
		}

		private static class LocalizationKeys
		{
			#region CANCEL_BUTTON_TEXT

			public const string CANCEL_BUTTON_TEXT = "CANCEL_BUTTON_MSG";

			#endregion

			#region CONFIRM_BUTTON_TEXT

			public const string CONFIRM_BUTTON_TEXT = "CONFIRM_BUTTON_MSG";

			#endregion

			#region MESSAGE_TEXT

			public const string MESSAGE_TEXT = "RESET_ALL_CONFIRM_MSG";

			#endregion
		}

		#endregion
	}
}
