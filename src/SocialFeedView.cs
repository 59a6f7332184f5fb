/*
 * A View for the social feed that plays screenshot-based open and close transitions. Opening hooks
 * the back button, parks m_BounceObject offscreen and starts the feed builder with
 * TriggerOpenTransition as its callback. That callback restores the object, captures it into
 * m_Overlay and shows the screen; only OnOpenTransitionDone frees the texture and runs the base
 * opening sequence. Closing plays a cellphone-hide transition first unless the last action was
 * CLOSE_GLAMGRAM. On focus loss the overlay and HidePanel go out through the parameters, and a
 * SocialFeedTelemetry created in Awake observes the view.
 */
using NorleRia.SocialFeed;
using NorleRia.Utilities;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class SocialFeedView : View
{
    private const string PARAMETER_SCREENSHOT = "Screenshot";

    private const string TEXTURE_NAME = "SocialFeedView";

    private const string SCREENSHOT_PARAMETER_KEY = "FeedScreenshot";

    private const string FOCUS_LOST_CALLBACK_PARAMETER_KEY = "FOCUS_LOST_CALLBACK";

    [SerializeField]
    private SocialFeedBuilder m_FeedBuilder;

    [SerializeField]
    private List<SocialFeedScrollBar> m_Scrollbar;

    [Header("Opening Transition")]
    [SerializeField]
    private GameObject m_BounceObject;

    [Space]
    [SerializeField]
    private Transform m_OffscreenAnchor;

    [SerializeField]
    private Renderer m_Overlay;

    /// <summary>
    /// TakeScreenshot fills this texture, OnOpenTransitionDone releases it after the opening
    /// transition, and OnDestroy releases it again.
    /// </summary>
    private RenderTexture m_Texture;

    [SerializeField]
    private Camera m_Camera;

    /// <summary>
    /// This is the bounce object's on-screen position, saved before it is parked offscreen and
    /// restored in TriggerOpenTransition.
    /// </summary>
    private Vector3 m_SavedPosition;

    private SocialFeedTelemetry m_TelemetryTracker;

    protected override void Awake()
    {
        base.Awake();
        // The tracker registers itself as the view's observer in its constructor.
        m_TelemetryTracker = new SocialFeedTelemetry(this);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        CameraUtilities.ReleaseRenderTexture(ref m_Texture);
    }

    public override void LoseFocus(Dictionary<string, object> parameters)
    {
        TakeScreenshot();
        m_Overlay.enabled = false;
        m_Overlay.gameObject.SetActive(true);
        // Dictionary.Add throws if a key is already present, so the incoming parameters must not
        // already hold these keys.
        parameters.Add(SCREENSHOT_PARAMETER_KEY, this.m_Overlay);
        parameters.Add(FOCUS_LOST_CALLBACK_PARAMETER_KEY, new System.Action(HidePanel));
        base.LoseFocus(parameters);
    }

    public override void GainFocus(Dictionary<string, object> parameters)
    {
        m_BounceObject.SetActive(true);
        // Posts are rebuilt each time the view regains focus.
        m_FeedBuilder.RefreshPosts();
        base.GainFocus(parameters);
    }

    protected override void StartOpeningSequence()
    {
        SingletonComponent<FlowManager>.Instance.OnBackButtonPressed = new FlowManager.BackButtonPressed(BackButtonPressed);
        // The base opening sequence waits until the builder calls back and the transition in
        // TriggerOpenTransition completes.
        m_FeedBuilder.Initialize(TriggerOpenTransition);
        SingletonComponent<CellphoneAnimator>.Instance.SetButtonAction("GO_TO_BOUTIQUE");
        m_SavedPosition = m_BounceObject.transform.position;
        m_BounceObject.transform.position = m_OffscreenAnchor.position;
        int i = 0;
        // Only scrollbars that are active in the hierarchy are refreshed here.
        while (i < m_Scrollbar.Count)
        {
            if (m_Scrollbar[i].gameObject.activeInHierarchy)
            {
                m_Scrollbar[i].Refresh();
            }
            i++;
        }
    }

    public override void CloseView(Dictionary<string, object> parameters)
    {
        // This guards against the FlowManager instance being gone before clearing the back-button
        // handler.
        if (!SingletonComponent<FlowManager>.IsInstanceNull)
        {
            SingletonComponent<FlowManager>.Instance.OnBackButtonPressed = null;
        }
        m_FeedBuilder.ClearPosts();
        base.CloseView(parameters);
    }

    protected override void StartClosingSequence()
    {
        // CLOSE_GLAMGRAM goes straight to the base closing sequence; any other action captures the
        // feed and plays the hide transition first.
        if (SingletonComponent<FlowManager>.Instance.LastUsedActionKey != "CLOSE_GLAMGRAM")
        {
            SingletonComponent<SceneTransitionManager>.Instance.ClearAllTransitions();
            TakeScreenshot();
            m_Overlay.gameObject.SetActive(true);
            m_BounceObject.SetActive(false);
            SingletonComponent<SceneTransitionManager>.Instance.TriggerCellphoneHide(m_Overlay, false, OnCloseTransitionDone);
        }
        else
        {
            base.StartClosingSequence();
        }
    }

    private void BackButtonPressed()
    {
        SingletonComponent<FlowManager>.Instance.TriggerAction("GO_TO_BOUTIQUE", null, null, LoadSceneMode.Additive);
    }

    private void TakeScreenshot()
    {
        // The GameObject name is appended so each view instance names its texture separately.
        CameraUtilityParams cameraUtilityParams = new CameraUtilityParams(m_Camera, TEXTURE_NAME + base.gameObject.name);
        cameraUtilityParams.RootObject = m_BounceObject.transform;
        cameraUtilityParams.TargetRenderer = m_Overlay;
        // LayerMask.NameToLayer returns -1 when no layer of that name exists.
        cameraUtilityParams.Layer = LayerMask.NameToLayer(PARAMETER_SCREENSHOT);
        CameraUtilities.TakeScreenshot(ref m_Texture, cameraUtilityParams);
    }

    private void TriggerOpenTransition()
    {
        // The object is restored before the capture so the screenshot shows the feed in place.
        m_BounceObject.transform.position = m_SavedPosition;
        TakeScreenshot();
        SingletonComponent<CellphoneAnimator>.Instance.SetScreen(1f);
        SingletonComponent<SceneTransitionManager>.Instance.ShouldCellReturn = true;
        SingletonComponent<SceneTransitionManager>.Instance.ShowScreen(OnOpenTransitionDone, false, m_BounceObject, m_Overlay);
    }

    private void OnOpenTransitionDone()
    {
        CameraUtilities.ReleaseRenderTexture(ref m_Texture);
        base.StartOpeningSequence();
    }

    private void OnCloseTransitionDone()
    {
        base.StartClosingSequence();
    }

    private void HidePanel()
    {
        m_BounceObject.SetActive(false);
    }
}
