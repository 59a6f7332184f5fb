/*
 * A generic popup whose title, message and confirm text come from optional parameters; any text
 * without a parameter is hidden. Close, full-screen close and confirm all run Confirm. Confirm
 * unhooks all three buttons, runs the optional close callback, then triggers the CLOSE flow
 * action.
 */
using System;
using System.Collections.Generic;
using TelraTia.Patterns;
using UnityEngine;
using UnityEngine.SceneManagement;

public class NorleRiaDialogPopup : View
{
    public const string TITLE_PARAMETER = "TITLE_PARAMETER";
    public const string MESSAGE_PARAMETER = "MESSAGE_PARAMETER";
    public const string CONFIRM_TEXT_PARAMETER = "CONFIRM_TEXT_PARAMETER";
    /// <summary>
    /// The key keeps its spelling "PARAMTER", so callers have to use this constant rather than the
    /// spelled-out word.
    /// </summary>
    public const string CLOSE_ACTION_PARAMTER = "CLOSE_ACTION_PARAMTER";

    [SerializeField]
    private LocalizedText m_TitleText = null;
    [SerializeField]
    private LocalizedText m_MessageText = null;
    [SerializeField]
    private LocalizedText m_ConfirmButtonText = null;
    [SerializeField]
    private UIButton m_CloseButton = null;
    [SerializeField]
    private UIButton m_FullScreenCloseButton = null;
    [SerializeField]
    private UIButton m_ConfirmButton = null;

    [SerializeField]
    Action m_OnClose = null;

    public override void OnViewLoaded(Dictionary<string, object> parameters)
    {
        base.OnViewLoaded(parameters);

        m_CloseButton.ButtonFiredResponse += Confirm;
        m_FullScreenCloseButton.ButtonFiredResponse += Confirm;
        m_ConfirmButton.ButtonFiredResponse += Confirm;

        if (parameters.ContainsKey(TITLE_PARAMETER))
        {
            m_TitleText.UpdateText(parameters[TITLE_PARAMETER] as string);
        }
        else
        {
            m_TitleText.gameObject.SetActive(false);
        }

        if (parameters.ContainsKey(MESSAGE_PARAMETER))
        {
            m_MessageText.UpdateText(parameters[MESSAGE_PARAMETER] as string);
        }
        else
        {
            m_MessageText.gameObject.SetActive(false);
        }

        if (parameters.ContainsKey(CONFIRM_TEXT_PARAMETER))
        {
            m_ConfirmButtonText.UpdateText(parameters[CONFIRM_TEXT_PARAMETER] as string);
        }
        else
        {
            m_ConfirmButtonText.gameObject.SetActive(false);
        }

        if(parameters.ContainsKey(CLOSE_ACTION_PARAMTER))
        {
            // A value that is not an Action becomes null through "as", and then no callback runs.
            m_OnClose = parameters[CLOSE_ACTION_PARAMTER] as Action;
        }
    }

    private void Confirm()
    {
        // Unhooking all three first means a second press during closing cannot run the callback
        // again.
        m_CloseButton.ButtonFiredResponse -= Confirm;
        m_FullScreenCloseButton.ButtonFiredResponse -= Confirm;
        m_ConfirmButton.ButtonFiredResponse -= Confirm;

        if (m_OnClose != null)
        {
            m_OnClose();
        }

        SingletonComponent<FlowManager>.Instance.TriggerAction("CLOSE", null, null, LoadSceneMode.Additive);
    }
}
