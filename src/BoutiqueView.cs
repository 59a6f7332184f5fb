/*
 * Runs the boutique screen's view transitions, picking how each opening, focus and closing step
 * plays from FlowManager's last view and last action keys. Each override either calls the base
 * step at once or passes it as a callback to SceneTransitionManager or ClientRequestTransition, so
 * the base step runs when that transition finishes. A client anchor given to CloseView is kept for
 * the client popup closing transition.
 */
using System.Collections.Generic;
using UnityEngine;
using NorleRia.Boutique;

using NorleRia.BI;
using NorleRia.Dressup;
using NorleRia.Utilities;

public class BoutiqueView : View
{
    #region COMPONENTS
    [SerializeField]
    private GameObject m_Cellphone;
    [SerializeField]
    private AtlasSprite m_CellphoneScreen;
    [SerializeField]
    private GameObject m_OffscreenHints;
    [SerializeField]
    private Transform m_TargetCellphonePosition;
    [SerializeField]
    private ClientRequestTransition m_ClientRequestTransition;
    #endregion

    private ClientAnchor m_TransitionClient;

    /// <summary>
    /// Created in OnViewLoaded, then cleaned and set to null in CloseView.
    /// </summary>
    private AdTelemetry m_BoutiqueTelemetry;

    public override void OnViewLoaded(Dictionary<string, object> parameters)
    {
        base.OnViewLoaded(parameters);
        m_BoutiqueTelemetry = new AdTelemetry();
    }

    protected override void StartOpeningSequence()
    {
        // Clean and simple check:
        // If the last active view was the social feed, just do the opening sequence.
        if (string.Compare(FlowManager.Instance.LastActiveViewKey, "SOCIAL_FEED") == 0)
        {
            base.StartOpeningSequence();
        }
        else// Otherwise, change the scene and then continue
        {
            SceneTransitionManager.Instance.ShowScreen(base.StartOpeningSequence, false);
        }
    }

    protected override void StartFocusLosingSequence()
    {
        // Do a cellphone pop if we are performing the transition to a client social post
        if (FlowManager.Instance.LastUsedActionKey == "GO_TO_CLIENT_SOCIAL_POST")
        {
            // The base focus-losing step waits until the cellphone pop toward
            // m_TargetCellphonePosition finishes.
            SceneTransitionManager.Instance.TriggerCellphonePop(m_TargetCellphonePosition, base.StartFocusLosingSequence);
        }
        else
        {
            base.StartFocusLosingSequence();
        }
    }

    protected override void StartFocusGainingSequence()
    {
        SceneTransitionManager.Instance.ShowScreen(base.StartFocusGainingSequence, false);
    }

    public override void CloseView(Dictionary<string, object> parameters)
    {
        if (parameters.ContainsKey("CLIENT_ANCHOR"))
        {
            // Stored for StartClosingSequence, which passes it to ClientRequestTransition when the
            // last action is GO_TO_CLIENT_POPUP.
            m_TransitionClient = (ClientAnchor)parameters["CLIENT_ANCHOR"];
        }

        base.CloseView(parameters);

        if (FlowManager.Instance.LastUsedActionKey.CompareTo("GO_TO_SETTINGS") == 0)
        {
            RenderTexture sceenShot = null;
            // sceenShot starts null and TakeScreenshot fills it through the ref parameter before
            // it is saved under the END key.
            SceneTransitionManager.Instance.TakeScreenshot(-1, ref sceenShot);

            FlowManager.Instance.SaveScreenshot(
                FlowManager.eScreenShotKey.END,
                sceenShot
            );
        }

        //Clean telemetry if in scene
        if (m_BoutiqueTelemetry != null)
        {
            // The null check and the reset keep Clean from running twice if CloseView is called
            // again.
            m_BoutiqueTelemetry.Clean();
            m_BoutiqueTelemetry = null;
        }
    }

    protected override void StartClosingSequence()
    {
        // With no ClientRequestTransition assigned, the client popup case drops to the later
        // checks and closes without the client animation.
        if (FlowManager.Instance.LastUsedActionKey == "GO_TO_CLIENT_POPUP" && m_ClientRequestTransition != null)
        {
            m_ClientRequestTransition.StartTransition(m_TransitionClient, base.StartClosingSequence);
        }
        else if (FlowManager.Instance.LastUsedActionKey == "GO_TO_SOCIAL_FEED")
        {
            SceneTransitionManager.Instance.HideScreen(base.StartClosingSequence, null);
        }
        else
        {
            base.StartClosingSequence();
        }
    }
}
