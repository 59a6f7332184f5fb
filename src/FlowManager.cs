using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Linq;
using TelraTia.BelnoTra.Views.Dialogs;
using NorleRia.Utilities;

// Controls the flow of views in the UI.
public partial class FlowManager : SingletonComponent<FlowManager>
{
    #region Template methods

    public static readonly List<FlowManager.eScreenShotKey> SCREENSHOT_KEYS = new List<FlowManager.eScreenShotKey>
	{
		FlowManager.eScreenShotKey.PAYOFF_1,
		FlowManager.eScreenShotKey.PAYOFF_2,
		FlowManager.eScreenShotKey.PAYOFF_3,
	};

    #endregion

    #region Constants
    private const string DEBUG_TAG = "FlowManager"; // Debug tag.

    public const string DEFAULT_FLOW_RESOURCE_PATH = "XML/Flow";

    public const float LOADING_DEPTH = -75.0f; // Z coordinate for the loading screen.

    public const float POPUP_DEPTH = -3.0f; // Z coordinate for the first popup.

    public const float POPUP_DEPTH_OFFSET = -1.0f; // Z coordinate offset for subsequent popups.

    /// <summary>
    /// With default values this is 0.1 greater than POPUP_DEPTH on z, between the base view and the
    /// first popup.
    /// </summary>
    public const float OVERLAY_DEPTH = -2.9f; // Z coordinate for the overlay in a popup.

    public const float OVERLAY_OFFSET = 1.0f; // Z coordinate offset for subsequent popups.

    public const string SCRIPT_NAME = "FlowManager";

    private const string NO_BUTTON_MSG = "CANCEL_BUTTON_MSG";
    private const string YES_BUTTON_MSG = "CONFIRM_BUTTON_MSG";

    private const string NO_INTERNET_POPUP_MSG_KEY = "NO_INTERNET2_POPUP_MSG_2";
    private const string NO_INTERNET_POPUP_TITLE_KEY = "NO_INTERNET2_POPUP_MSG";
    private const string NO_INTERNET_POPUP_CONFIRM_BUTTON = "CONFIRM_BUTTON_MSG";

    private const string CONFIRM_BUTTON_MSG_KEY = "CONFIRM_BUTTON_MSG";
    private const string GO_TO_NORLERIA_DIALOG_PROMPT = "GO_TO_NORLERIA_DIALOG_PROMPT";
    #endregion

    #region Attributes
    /// <summary>
    /// The end of the list is the top. Pop and Peek return null when empty instead of throwing.
    /// </summary>
    protected class ViewStack : List<View>
    {
        public ViewStack() : base() { }

        public void Push(View view)
        {
            this.Add(view);
        }

        public View Pop()
        {
            View view = null;

            if (this.Count > 0)
            {
                view = this[this.Count - 1];
                this.RemoveAt(this.Count - 1);
            }
            return view;
        }

        public View Peek()
        {
            View view = null;

            if (this.Count > 0)
            {
                view = this[this.Count - 1];
            }
            return view;
        }

        /// <summary>
        /// Matches by view key and returns the lowest index, or -1.
        /// </summary>
        public int IndexOf(string viewKey)
        {
            for (int i = 0; i < this.Count; i++)
            {
                if (this[i].Key == viewKey)
                {
                    return i;
                }
            }
            return -1;
        }
    }

    protected class QueuedAction
    {
        private readonly Action m_Action;
        private readonly ViewNode m_ViewNode;

        public QueuedAction(string actionKey, Dictionary<string, object> parameters, OnViewDisplayed onViewDisplayed, LoadSceneMode loadingMode, ViewNode viewNode)
        {
            // Replays through the singleton instance with the original arguments, so it goes
            // through the normal TriggerAction checks again.
            m_Action = () => SingletonComponent<FlowManager>.Instance.TriggerAction(actionKey, parameters, onViewDisplayed, loadingMode);
            m_ViewNode = viewNode;
        }

        public Action Action
        {
            get { return m_Action; }
        }

        public ViewNode ViewNode
        {
            get { return m_ViewNode; }
        }
    }

    #endregion

    #region Definitions

    // Back button pressed delegate
    public delegate void BackButtonPressed();

    // On view displayed delegate.
    public delegate void OnViewDisplayed();

    // Orientation changed delegate.
    public delegate void OrientationChanged(ScreenOrientation orientation);

    // Keys of the screenshots that can be saved.
    public enum eScreenShotKey
    {
        START = 0,
        END = 1,
        STORE_BG_TRANSITION = 2,
        STORE_BG_FINAL = 3,
        PAYOFF_1 = 4,
        PAYOFF_2 = 5,
        PAYOFF_3 = 6,
        CLIENT = 7,
        SOCIAL_FEED_BACKGROUND = 8,
        WATERMARKED_SCREENSHOT = 9,
    }

    // The views defined in the flow.
    protected Dictionary<string, ViewNode> m_Views = new Dictionary<string, ViewNode>();

    // Stack of the current views.
    protected ViewStack m_ViewStack = new ViewStack();

    // Stack of the views to destroy
    protected ViewStack m_ViewToPopStack = new ViewStack();

    // Stack of the current overlay status.
    protected Stack m_OverlayStack = new Stack();

    // List of the actions that can be triggered without any conditions.
    protected Dictionary<string, ActionNode> m_FlowActions = new Dictionary<string, ActionNode>();

    // Actions waiting for the flow manager to be available.
    private List<QueuedAction> m_QueuedActions = new List<QueuedAction>();
    #endregion

    #region Properties

    /// <summary>
    /// Gets a value indicating whether this instance is triggering an action.
    /// </summary>
    /// <value><c>true</c> if this instance is busy; otherwise, <c>false</c>.</value>
    public bool IsBusy
    {
        // True from the start of a trigger until every closing and opening callback has arrived.
        // Actions arriving meanwhile can only be queued.
        get { return m_IsTriggeringAction || m_IsLoading || m_NbClosingViews > 0 || m_NbOpeningViews > 0; }
    }

    /// <summary>
    /// Gets the current view.
    /// </summary>
    /// <value>The current view.</value>
    public View CurrentView
    {
        get { return m_ViewStack.Peek(); }
    }

    public string LastActiveViewKey { get; private set; }

    public string LastUsedActionKey { get; private set; }

    /// <summary>
    /// The current view.
    /// </summary>
    public ViewNode CurrentViewNode {
        get {
            ViewNode viewNode = null;
            View currentView = this.CurrentView;

            // Null when the stack is empty or the top view's key is not in the flow.
            if (currentView != null && m_Views.ContainsKey(currentView.Key)) {
                viewNode = m_Views[currentView.Key];
            }
            return viewNode;
        }
    }

    /// <summary>
    /// Are the touches ignored during an action is being triggered.
    /// </summary>
    [Tooltip("Are the touches ignored during an action is being triggered.")]
    [SerializeField]
    private bool m_IsIgnoringTouches = true;
    public bool IsIgnoringTouches {
        get { return m_IsIgnoringTouches; }
        set { m_IsIgnoringTouches = value; }
    }

    // Is an action being triggered.
    private bool m_IsTriggeringAction;

    // Is the flow manager busy loading a view.
    private bool m_IsLoading;

    // The on finish launching delegate
    private OnViewDisplayed m_OnFinishLauching = null;

    // Delegate triggered once the view is open / focus gained. Avoid sending it to the Actors variables.
    private OnViewDisplayed m_CurrentOnViewDisplayedDelegate = null;

    // Current action node being triggered
    private ActionNode m_CurrentActionNode = null;

    // Loading mode that is going to be used after the views are closed
    private LoadSceneMode m_CurrentLoadSceneMode;

    // Action to be triggered on launch
    private string m_ActionOnLaunch = string.Empty;

    // Parameters for the action to be triggered on launch
    private Dictionary<string,object> m_ActionParamOnLaunch = null;

    // Number of views waiting to be closed.
    private int m_NbClosingViews = 0;

    // Number of views waiting to gain focus
    private int m_NbOpeningViews = 0;

    // The view node of the view on which an action has been triggered.
    private ViewNode m_ViewNodeOnActionTriggered = null;
    #endregion

    #region Private Attributes

    // The name of the initial view
    private string m_InitialViewKey = null;

    // Should the action queue be cleared when a scene is triggered.
    private static bool m_ClearActionQueue = true;

    // Prefab to instantiate as the loading screen.
    [Tooltip("The prefab to use as the loading screen.")]
    [SerializeField]
    private LoadingScreen m_LoadingPrefab = null;

    // Instance of the loading screen.
    [Tooltip("The instance of the loading screen. If no prefab, it will check if the instance already exist.")]
    [SerializeField]
    private LoadingScreen m_LoadingScreen = null;

    // Z offset for the popups.
    private static float m_LoadingDepth = LOADING_DEPTH;

    // Pop-up depth
    private static float m_PopupDepth = POPUP_DEPTH;

    // Pop-up depth offset
    private static float m_PopupDepthOffset = POPUP_DEPTH_OFFSET;

    // Overlap offset can be set in the XML
    private static float m_OverlayOffset = 0.0f;

    // Overlap offset is defined in the XML file or not
    private static bool m_HasOverlayOffset = false;

    [Tooltip("The prefab to use as the overlay (semi-transparent plane) behind the popups.")]
    [SerializeField]
    private GameObject m_OverlayPrefab = null;

    // The overlay instance.
    [Tooltip("The instance of the overlay. If no prefab, it will check if the instance already exist.")]
    [SerializeField]
    private GameObject m_OverlayInstance = null;

    // Z offset for the overlays.
    private static float m_OverlayDepth = OVERLAY_DEPTH;
    #endregion
    #region Public definitions

    private event System.Action m_OnLoadingScreenHidden;

    private event System.Action m_OnLoadingScreenShown;

    /// <summary>
    /// Method triggered once the loading screen was hidden.
    /// </summary>
    public System.Action OnLoadingScreenHidden
    {
        get { return m_OnLoadingScreenHidden; }
        set { m_OnLoadingScreenHidden = value; }
    }

    /// <summary>
    /// Method triggered once the loading screen was shown.
    /// </summary>
    public System.Action OnLoadingScreenShown
    {
        get { return m_OnLoadingScreenShown; }
        set { m_OnLoadingScreenShown = value; }
    }

    #endregion

    #region Public Attributes

    /// <summary>
    /// Gets a value indicating whether this instance is android back button enabled.
    /// </summary>
    /// <value><c>true</c> if this instance is android back button enabled; otherwise, <c>false</c>.</value>
    public bool IsAndroidBackButtonEnabled
    {
        get { return m_IsAndroidBackButtonEnabled; }
        set { m_IsAndroidBackButtonEnabled = value; }
    }
    private bool m_IsAndroidBackButtonEnabled = true;

    /// <summary>
    /// Method triggered when the android back button is tapped.
    /// </summary>
    /// <value>The on back button pressed.</value>
    public BackButtonPressed OnBackButtonPressed {
		get {
            return m_OnBackButtonPressed ??
                new BackButtonPressed(() => { return; });
        }
        set {
            // Assigning a delegate that is already one entry of the current chain leaves the chain
            // unchanged. Null is always accepted, and the getter then returns a no-op.
            if (value == null || m_OnBackButtonPressed == null || !m_OnBackButtonPressed.GetInvocationList().Contains(value)) {
                m_OnBackButtonPressed = value;
            }            
        }
	}
    private BackButtonPressed m_OnBackButtonPressed = () => { return; };

    /// <summary>
    /// Method triggered each time when the orientation is changed.
    /// </summary>
    /// <value>The on orientation changed.</value>
    public OrientationChanged OnOrientationChanged {
        get { 
            return m_OnOrientationChanged ??
                new OrientationChanged((orientation) => { return; });
        }
        set {
            if (value == null || m_OnOrientationChanged == null || !m_OnOrientationChanged.GetInvocationList().Contains(value)) {
                m_OnOrientationChanged = value;
            }
        }
	}
    private OrientationChanged m_OnOrientationChanged = (orientation) => { return; };

    /// <summary>
    /// The instance of the loading screen.
    /// </summary>
    public LoadingScreen LoadingScreen
    {
        get { return m_LoadingScreen; }
    }

    /// <summary>
    /// The loading screen prefab.
    /// </summary>
    public LoadingScreen LoadingScreenPrefab
    {
        set { m_LoadingPrefab = value; }
    }

    /// <summary>
    /// The overlay prefab.
    /// </summary>
    public GameObject OverlayPrefab
    {
        set { m_OverlayPrefab = value; }
    }

    private Dictionary<FlowManager.eScreenShotKey, Texture2D> m_SavedScreenShots = new Dictionary<FlowManager.eScreenShotKey, Texture2D>();
    public Dictionary<FlowManager.eScreenShotKey, Texture2D> SavedScreenshots { get { return m_SavedScreenShots; } }
    #endregion

    protected override void Awake()
    {
        base.Awake();

        // Empty before any view is shown, so the first FROM parameter is an empty string, not
        // null.
        this.LastActiveViewKey = string.Empty;
    }

    protected void Update()
    {
        // Test for android back button here via input.getkeyup.
        if (IsAndroidBackButtonEnabled && Input.GetKeyUp(KeyCode.Escape))
        {
            OnAndroidBackButton();
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        this.StopAllCoroutines();
    }

    public struct sFlowManagerXMLData
    {
        public Dictionary<string, ViewNode> views;
        public Dictionary<string, ActionNode> flowActions;
    }

    public static FlowManager.sFlowManagerXMLData Load(string path)
    {
        FlowManager.sFlowManagerXMLData data = new FlowManager.sFlowManagerXMLData();
        Dictionary<string, ViewNode> relViews = new Dictionary<string, ViewNode>();
        Dictionary<string, ActionNode> relFlowActions = new Dictionary<string, ActionNode>();
        // Any exception here returns the struct with null views and null actions, and callers
        // assign these as the flow.
        try
        {
            TextAsset ta = Resources.Load(path) as TextAsset;
            Mono.Xml.SecurityParser xml = new Mono.Xml.SecurityParser();
            xml.LoadXml(ta.text);
            System.Security.SecurityElement root = xml.ToXml();

            // A missing attribute keeps the value already held. These fields are static, so they
            // are shared and survive later loads.
            m_ClearActionQueue = root.TryParseAttribute<bool>("clearActionQueue", bool.Parse, m_ClearActionQueue);
            m_LoadingDepth = root.TryParseAttribute<float>("loadingDepth", float.Parse, m_LoadingDepth);
            m_OverlayDepth = root.TryParseAttribute<float>("overlayDepth", float.Parse, m_OverlayDepth);
            m_PopupDepth = root.TryParseAttribute<float>("popupDepth", float.Parse, m_PopupDepth);
            m_PopupDepthOffset = root.TryParseAttribute<float>("popupDepthOffset", float.Parse, m_PopupDepthOffset);
            m_OverlayOffset = root.TryParseAttribute<float>("overlayOffset", float.Parse, m_OverlayOffset);
            // Recorded separately because an overlay offset of 0 is a real setting. RefreshOverlay
            // applies an offset only when one is defined.
            m_HasOverlayOffset = root.HasAttributes("overlayOffset");

            // List of the global flows
            ArrayList actionsNode = root.GetElementsByTagName("action");
            foreach (System.Security.SecurityElement actionNode in actionsNode)
            {
                ActionNode newFlowNode = new ActionNode(actionNode);
                // On duplicate action keys the first one in the file wins.
                if (!relFlowActions.ContainsKey(newFlowNode.Key))
                {
                    relFlowActions.Add(newFlowNode.Key, newFlowNode);
                }
                else
                {
                    UnityEngine.Debug.Log("An action with the key " + newFlowNode.Key + " already exists in the FlowManager");
                }
            }

            ArrayList viewsNode = root.GetElementsByTagName("view");
            List<System.Security.SecurityElement> viewsNodeToRemove = new List<System.Security.SecurityElement>();

            // Views that name a "base" can only be built once their base exists. Each pass adds
            // every view whose base is already built. The loop stops when a pass adds nothing. A
            // view whose base is never defined, or whose key repeats an existing one, stays
            // pending and ends the loop through the error branch.
            while (viewsNode.Count > 0)
            {
                viewsNodeToRemove.Clear();
                foreach (System.Security.SecurityElement viewNode in viewsNode)
                {
                    ViewNode newViewNode = null;

                    string baseKey = viewNode.Attribute("base");
                    if (string.IsNullOrEmpty(baseKey))
                    {
                        newViewNode = new ViewNode(viewNode);
                    }
                    else if (relViews.ContainsKey(baseKey))
                    {
                        newViewNode = new ViewNode(viewNode, relViews[baseKey]);
                    }
                    else
                    {
                        continue;
                    }

                    if (relViews.ContainsKey(newViewNode.Key))
                    {
                        UnityEngine.Debug.LogWarning("A view with the key " + newViewNode.Key + " already exists");
                    }
                    else
                    {
                        relViews.Add(newViewNode.Key, newViewNode);
                        viewsNodeToRemove.Add(viewNode);
                    }
                }

                if (viewsNodeToRemove.Count > 0)
                {
                    foreach (System.Security.SecurityElement viewNode in viewsNodeToRemove)
                    {
                        viewsNode.Remove(viewNode);
                    }
                }
                else
                {
                    UnityEngine.Debug.LogError("There are remaining views to be added, however no more views can be qualified. Fix your inheritance hierarchies!");
                    break;
                }
            }


        }
        catch (System.Exception e)
        {
            UnityEngine.Debug.Log(e.ToString());
            return data;
        }

        data.views = relViews;
        data.flowActions = relFlowActions;
        return data;
    }

    /// <summary>
    /// Initialize the views and initializes the action nodes
    /// </summary>
    /// <param name="path">The path to the XML File</param>
    /// <param name="initialViewKey">The key of the view with which to start the flow.</param>
    public void Initialize(string path, string initialViewKey = null)
    {
        // An empty path keeps the current flow. An empty initial key keeps the previous one.
        if (!string.IsNullOrEmpty(path))
        {
            var flowData = FlowManager.Load(path);
            m_Views = flowData.views;
            m_FlowActions = flowData.flowActions;
            m_IsTriggeringAction = false;
            m_IsLoading = false;
        }

        // If no initial view was specified but there is a path defined, the initial view will be null
        // This means next to call is Launch()
        if (!string.IsNullOrEmpty(initialViewKey))
        {
            m_InitialViewKey = initialViewKey;
        }
    }

	/// <summary>
    /// Launch the flow of views.
    /// </summary>
    public void Launch()
    {
        if (!string.IsNullOrEmpty(m_InitialViewKey))

        {
			ActionNode actionNode = new ActionNode(null, m_InitialViewKey, false, false, false, true, false, false, false, false);

            // An initial key not in the flow shows nothing and logs nothing.
            if (m_Views.ContainsKey(m_InitialViewKey))
            {
                StartCoroutine(DisplayView(actionNode, null, null, LoadSceneMode.Additive));
            }

        } else
        {
            UnityEngine.Debug.LogError("Cannot launch flow. m_InitialViewKey is null/empty. Was Initialize() called?");
        }
    }

    /// <summary>
    /// Launch flow with options to define User Interface and Let FlowManager auto set level.
    /// </summary>
    /// <param name="path"></param>
    /// <param name="initialViewKey"></param>
    /// <param name="useLoading"></param>
    public void Launch(string path, string initialViewKey, bool useLoading = true)
    {
        Initialize(path, initialViewKey);
		ActionNode actionNode = new ActionNode(null, initialViewKey, false, false, false, true, false, false, false, false);
        
		if (m_Views.ContainsKey(initialViewKey))
        {
            StartCoroutine(DisplayView(actionNode, null, null, LoadSceneMode.Additive));
        }
    }

    /// <summary>
    /// Launch the flow of views from the specified unity scene.
    /// </summary>
    public void LaunchFromScene(Scene scene, bool useLoading = true)
    {
        //If first scene reset flow.
        if (scene.buildIndex == 0)
        {
            Launch();
            return;
        }

        //Get name of view from scene. A scene that is no view starts the flow over from its first view.
        string key = GetViewKeyForSceneName(m_Views.Values, scene.name) ?? m_InitialViewKey;

        //Prepare temp scene since last scene is unloaded.
        Scene temp = SceneManager.CreateScene(typeof(FlowManager).Name);

        //Unload scene and launch.
        AsyncOperation unload = SceneManager.UnloadSceneAsync(scene);
        // Null path keeps the flow already loaded, since Initialize only reloads for a non-empty
        // path.
        unload.completed += (x) => Launch(null, key, useLoading);
        unload.completed += (x) => SceneManager.UnloadSceneAsync(temp);
        unload.completed += (x) => Resources.UnloadUnusedAssets();
    }

    /// <summary>
    /// Launch the flow of views from another controller.
    /// </summary>
    /// <param name="path">The path to the XML file. If null a default path will be used.</param>
    public void LaunchWithAction(
        string path,
        string initialViewKey,
        bool useLoading = true,
        bool clearViews = false,
        OnViewDisplayed onViewDisplayed = null,
        string actionOnLoaded = "",
        Dictionary<string,object> actionParameters = null) {

        var flowData = FlowManager.Load(path ?? DEFAULT_FLOW_RESOURCE_PATH);
        m_Views = flowData.views;
        m_FlowActions = flowData.flowActions;
        m_IsTriggeringAction = false;
        m_IsLoading = false;


        m_OnFinishLauching = onViewDisplayed;
        m_ActionOnLaunch = actionOnLoaded;
        m_ActionParamOnLaunch = actionParameters;

        if (clearViews) {
            // Pops with immediate unload until empty. Peek returns null on an empty stack, which
            // ends the loop.
            while (m_ViewStack.Peek() != null) {
                PopView(true);
            }
            m_ViewStack.Clear();
            m_OverlayStack.Clear();
            if (m_OverlayInstance != null) {
                m_OverlayInstance.SetActiveRecursivelyPre4(false);
            }
        }

		ActionNode actionNode = new ActionNode(null, initialViewKey, false, false, false, true, false, false, false, false);

        if (m_Views.ContainsKey(initialViewKey)) {
            // OnFinishLaunching runs once the view is shown. It calls the stored delegate and then
            // the launch action.
            StartCoroutine(DisplayView(actionNode, null, OnFinishLaunching, m_CurrentLoadSceneMode));
        }
    }

    public bool IsViewOnTheStack(string view) {
        return m_ViewStack.IndexOf(view) > -1;
    }

    /// <summary>
    /// Method triggered when the transition is over and the flow has been launched
    /// Useful to trigger some actions once the transition is over.
    /// </summary>
    public void OnFinishLaunching()
    {
        if (this.m_OnFinishLauching != null)
        {
            // Cleared after the call, so the delegate fires once per launch.
            this.m_OnFinishLauching();
            this.m_OnFinishLauching = null;
        }

        if (!string.IsNullOrEmpty(m_ActionOnLaunch)) {
            this.TriggerAction(m_ActionOnLaunch, m_ActionParamOnLaunch);
        }

        m_ActionOnLaunch = string.Empty;
        m_ActionParamOnLaunch = null;
    }

    /// <summary>
    /// Triggers the action. Check in the current view if that action is authorized.
    /// </summary>
    /// <param name="actionKey">Action key.</param>
    /// <param name="parameters">Key-value pair of parameters.</param>
    /// <param name="onViewDisplayed">Delegate to trigger once the view is displayed.</param>
    /// <param name="loadingMode">Indicate if the views are destroyed after loading another link</param>
    public bool TriggerAction(string actionKey, Dictionary<string, object> parameters = null, OnViewDisplayed onViewDisplayed = null, LoadSceneMode loadingMode = LoadSceneMode.Additive)
	{
        bool hasTriggeredAction = false;

        if (this.IsBusy)
        {
			ActionNode actionNode = null;
            ViewNode currentViewNode = null;

            // While busy, the action is looked up on the view that started the running action
            // first, then on the current view, then among the global actions. Only actions marked
            // Queue are kept. Others are dropped, and the method returns false.
            if (m_ViewNodeOnActionTriggered != null) {
                actionNode = m_ViewNodeOnActionTriggered.GetAction(actionKey);
            }
            if (actionNode == null)
            {
                if (this.CurrentViewNode != null && this.CurrentViewNode != m_ViewNodeOnActionTriggered) {
                    actionNode = this.CurrentViewNode.GetAction(actionKey);
                }
                if (actionNode == null && m_FlowActions.ContainsKey(actionKey)) {
                    actionNode = m_FlowActions[actionKey];
                }
            }
            else {
                // A queued action is bound to a view node only when found on the triggering view.
                // It then replays only once that view is current again. An unbound one replays on
                // any view.
                currentViewNode = m_ViewNodeOnActionTriggered;
            }

            if (actionNode != null && actionNode.Queue)
            {
                var queuedAction = new QueuedAction(actionKey, parameters, onViewDisplayed, loadingMode, currentViewNode);
                m_QueuedActions.Add(queuedAction);
            }
        }
        else
        {
            string errorString = "Can't trigger the action " + actionKey;
            // Holds IsBusy true for the synchronous part of the trigger. Afterwards busy state
            // comes from the closing and opening counters or from DisplayView's loading flag.
            m_IsTriggeringAction = true;


            if (this.CurrentViewNode != null)
            {
				ActionNode actionNode = this.CurrentViewNode.GetAction(actionKey);
                if (actionNode == null && m_FlowActions.ContainsKey(actionKey))
                {
                    actionNode = m_FlowActions[actionKey];
                }

                if (actionNode != null)
                {
                    this.LastUsedActionKey = actionNode.Key;
                    if (string.IsNullOrEmpty(actionNode.View) || m_Views.ContainsKey(actionNode.View))
                    {
                        Dictionary<string, object> newParameters = null;

                        if (parameters != null)
                        {
                            // The caller's dictionary is copied, never modified. Because
                            // AddParameter keeps the first value, caller parameters override those
                            // from the flow file.
                            newParameters = new Dictionary<string, object>(parameters);
                        }
                        else
                        {
                            newParameters = new Dictionary<string, object>();
                        }

                        // Add the parameters defined in the UI flowMap to the parameter list.
                        foreach (KeyValuePair<string, object> parameter in actionNode.Parameters)
                        {
                            AddParameter(newParameters, parameter.Key, parameter.Value);
                        }


                        // The current view can veto the action by returning false. Touches and the
                        // stored state are only changed after it agrees.
                        if (this.CurrentView == null || (this.CurrentView != null && this.CurrentView.OnTriggerAction(actionKey, newParameters)))
                        {
                            if (m_IsIgnoringTouches)
                            {
                                TouchManager.Instance.IsHandlingTouches = false;
                            }

                            m_ViewNodeOnActionTriggered = this.CurrentViewNode;
                            m_CurrentActionNode = actionNode;
                            m_CurrentLoadSceneMode = loadingMode;
                            m_CurrentOnViewDisplayedDelegate = onViewDisplayed;

                            bool displaySafe = true;

                            bool hasViewAlreadyBeenOpened = m_ViewStack.IndexOf(actionNode.View) >= 0;
                            bool isSingleView = m_ViewStack.Count <= 1;
                            bool hasNoView = actionNode.View == null;
                            bool isPopup = actionNode.Popup;
                            bool isUnstackAllPopups = actionNode.UnstackAllPopup;
                            bool isUnstackPreviousPopup = actionNode.UnstackPreviousPopup;

                            // In these cases the existing views get a chance to animate out first.
                            // DisplayView is then started from OnViewClosedOrFocusLost once every
                            // callback has arrived, instead of here.
                            bool isAnimatedDisplay = hasViewAlreadyBeenOpened ||
                                                     isSingleView ||
                                                     isPopup ||
                                                     hasNoView ||
                                                     isUnstackAllPopups ||
                                                     isUnstackPreviousPopup;

                            if (isAnimatedDisplay)
                            {
                                List<View> viewsToClose = new List<View>();

                                foreach (View view in m_ViewStack)
                                {
                                    if ((actionNode.View == null || view.Key != actionNode.View || actionNode.Reload)
                                        && IsViewWillUnload(view, actionNode))
                                    {
                                        viewsToClose.Add(view);
                                    }
                                }

                                if (viewsToClose.Count > 0)
                                {
                                    // Each view told to close must call OnViewClosedOrFocusLost
                                    // exactly once. The display starts when this count reaches
                                    // zero.
                                    m_NbClosingViews = viewsToClose.Count;
                                    foreach (View view in viewsToClose)
                                    {
                                        view.CloseView(newParameters);
                                    }
                                    displaySafe = false;
                                }
                                else if (!string.IsNullOrEmpty(actionNode.View) && m_ViewStack.Peek().Key != actionNode.View)
                                {
                                    m_NbClosingViews = 1;
                                    m_ViewStack.Peek().LoseFocus(newParameters);
                                    displaySafe = false;
                                }
                            }

                            if (displaySafe)
                            {
                                StartCoroutine(DisplayView(actionNode, newParameters, onViewDisplayed, m_CurrentLoadSceneMode));
                            }

                            hasTriggeredAction = true;
                        }
                        else
                        {
                            errorString += " as the current view " + actionNode.View + " canceled it in the virtual function OnTriggerAction";
                        }
                    }
                    else
                    {
                        errorString += " as the view " + actionNode.View + " isn't defined";
                    }
                }
                else
                {
                    errorString += " as it isn't defined in the view " + this.CurrentViewNode.Key;
                }
            }
            else
            {
                errorString += " as the current view is null";
            }

            m_IsTriggeringAction = false;

            if (!hasTriggeredAction)
                UnityEngine.Debug.Log(errorString);

        }

        return hasTriggeredAction;
    }

    /// <summary>
    /// Method triggered when a view has closed or loses focus.
    /// </summary>
    public void OnViewClosedOrFocusLost(Dictionary<string, object> parameters)
    {
        // The parameters and delegate used are those of the last callback and of the stored
        // current action.
        m_NbClosingViews--;
        if (m_NbClosingViews <= 0)
        {
            StartCoroutine(DisplayView(m_CurrentActionNode, parameters, m_CurrentOnViewDisplayedDelegate, m_CurrentLoadSceneMode));
        }
    }

    /// <summary>
    /// Method triggered when all the views have been loaded.
    /// Once this is called, an action will be triggered if links to the flow.
    /// </summary>
    public void OnViewOpenedOrFocusGained()
    {
        // Each OpenView or GainFocus issued by DisplayView must answer once. At zero, the stored
        // delegate runs and touches are re-enabled.
        m_NbOpeningViews--;
        if (m_NbOpeningViews <= 0)
        {
            OnLoadingSequenceCompleted(m_CurrentOnViewDisplayedDelegate);
        }
    }

    /// <summary>
    /// Puts the app into background.
    /// </summary>
    [Conditional("UNITY_ANDROID")]
    public void ExitToHomeScreen()
    {
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
        jo.Call<bool>("moveTaskToBack", true); 
    }

    public void OnOrientationChange(string message)
    {
        if (m_OnOrientationChanged != null)
        {
            ScreenOrientation orientation = ScreenOrientation.LandscapeLeft;
            // Only "PORTRAIT" maps to portrait. Any other message is reported as LandscapeLeft.
            if (message.Equals("PORTRAIT"))
            {
                orientation = ScreenOrientation.Portrait;
            }
            m_OnOrientationChanged(orientation);
        }
    }
    #region Coroutines

    /// <summary>
    /// Coroutine play when a tile is triggered.
    /// </summary>
    /// <param name="actionNode">The action triggered</param>
    /// <param name="parameters">The parameters</param>
    /// <param name="onViewDisplayed">Delegate to trigger once the view is displayed.</param>
    /// <param name="loadingMode">Indicate if the views are destroyed after loading another link</param>
    protected IEnumerator DisplayView(ActionNode actionNode, Dictionary<string, object> parameters, OnViewDisplayed onViewDisplayed, LoadSceneMode loadingMode = LoadSceneMode.Additive)
    {
        // A call made while another display is loading does nothing; it is neither queued nor
        // retried.
        if (!m_IsLoading)
        {
            bool isViewWillBeLoaded = false; // Can't check if the current view is managed while a load operation is in progress
            bool isViewWillGainFocus = false;

            m_IsLoading = true;

            // With a loading screen, popped views are unloaded at once behind it. Without one,
            // they go to the deferred stack and are unloaded only after the new view has loaded,
            // so the old scene stays visible during the asynchronous load.
            bool isDestroyNow = actionNode.Loading;
            string actionNodeView = actionNode.View;
            ViewNode viewNode = null;

            if (!string.IsNullOrEmpty(actionNodeView))
            {
                viewNode = m_Views[actionNodeView];
            }

            if (CurrentViewNode != null)
            {
                // Captured before popping, so the FROM parameter names the view that was current
                // when the display began.
                LastActiveViewKey = CurrentViewNode.Key;
            }

            if (actionNode.Loading)
            {
                // Loading screen
                ShowLoading(OnLoadingScreenShown, parameters);
                while (m_LoadingScreen != null && m_LoadingScreen.IsBusy)
                {
                    yield return null;
                }
            }

            // Pop the views if necessary. The new view will be destroyed now or soon.
            int nbViewsBeforePopping = m_ViewStack.Count;
            // An action without a view pops the top view only.
            if (viewNode == null)
            {
                PopView(false);
                RefreshOverlay(actionNode, viewNode);
            }
            else if (this.CurrentView != null)
            {
                // Delete the stack until the new view we want to load in the hierarchy.
                int newViewIndex = -1;
                for (int i = 0; i < m_ViewStack.Count && newViewIndex < 0; i++)
                {
                    if (m_ViewStack[i].Key == actionNodeView)
                    {
                        newViewIndex = i;
                    }
                }

                // Pops everything above the existing instance of the target view. When the target
                // is not on the stack, newViewIndex stays -1 and nothing is popped here.
                for (int i = m_ViewStack.Count - 1; i > newViewIndex && newViewIndex >= 0; i--)
                {
                    PopView(isDestroyNow);
                }

                // If the current view is the same as the one we want to load, 
                // the current view should be deleted and the scene reloaded.
                if (this.CurrentView != null && CurrentView.Key == actionNodeView && actionNode.Reload)
                {
                    PopView(isDestroyNow);
                }
                else if (this.CurrentView != null && this.CurrentView.Key != actionNodeView)
                {
                    // A poping is required
                    if (actionNode.Popup)
                    {
                        bool overlaysChanged = false;
                        if (actionNode.UnstackAllPopup)
                        {
                            // Remove all the popups, save the first view
                            while (m_ViewStack.Count > 1 && m_ViewStack.Peek() != null)
                            {
                                overlaysChanged = true;
                                PopView(isDestroyNow);
                            }
                        }
                        else if (actionNode.UnstackPreviousPopup && m_ViewStack.Count > 1 && m_ViewStack.Peek() != null)
                        {
                            overlaysChanged = true;
                            PopView(isDestroyNow);
                        }

                        if (overlaysChanged)
                        {
                            RefreshOverlay(actionNode, viewNode);
                        }
                    }
                    else
                    {
                        // Remove all the current views
                        while (m_ViewStack.Peek() != null)
                        {
                            PopView(isDestroyNow);
                        }
                    }
                }

                if (isDestroyNow)
                {
                    RefreshOverlay(actionNode, viewNode);

                    // Collect, then wait for the asset unload, then for finalizers. Memory from
                    // the scenes just unloaded is freed while the loading screen still hides the
                    // change.
                    System.GC.Collect();
                    yield return Resources.UnloadUnusedAssets();
                    System.GC.WaitForPendingFinalizers();
                }
            }

            // The stack shrank, so the view now on top is an earlier one that regains focus
            // instead of being loaded.
            if (nbViewsBeforePopping > m_ViewStack.Count)
            {
                isViewWillGainFocus = true;
            }

            // Load the view
            if (viewNode != null && (m_ViewStack.Peek() == null || actionNodeView != m_ViewStack.Peek().Key || actionNode.Reload))
            {
                // The first view with no loading screen is loaded synchronously. Unity applies
                // LoadScene on the next frame, hence the single yield.
                if (m_ViewStack.Count == 0 && !actionNode.Loading)
                {
                    SceneManager.LoadScene(viewNode.Name, loadingMode);
                    yield return null;
                }
                else
                {
                    // Asynchronous load
                    AsyncOperation async = SceneManager.LoadSceneAsync(viewNode.Name, loadingMode);
                    while (!async.isDone)
                    {
                        yield return null;
                    }
                }

                isViewWillBeLoaded = true;
                View view = null;

                // Views are matched by GameObject name equal to the scene name, excluding
                // instances already on the stack. If several match, the last one found is used.
                View[] views = FindObjectsOfType(typeof(View)) as View[];
                foreach (View v in views)
                {
                    if (!m_ViewStack.Contains(v) && v.name == viewNode.Name)
                    {
                        view = v;
                    }
                }

                if (view != null)
                {
                    view.Key = viewNode.Key;
                    while (view.IsLoading)
                    {
                        yield return null;
                    }

                    if (actionNode.Reposition)
                    {
                        // Popups are placed by stack depth. With the default -3 and -1 and one
                        // view below, the popup gets z = -3 + 1 * -1 = -4; a second popup gets -5.
                        view.transform.localPosition = new Vector3(0.0f, 0.0f, actionNode.Popup ? (m_PopupDepth + m_ViewStack.Count * m_PopupDepthOffset) : 0.0f);
                    }

                    m_ViewStack.Push(view);
                    // The overlay stack is kept parallel to the view stack: one entry per view,
                    // pushed and popped together.
                    m_OverlayStack.Push(actionNode.Popup && actionNode.Overlay);
                }
                else
                {
                    UnityEngine.Debug.Log("Couldn't find the GameObject " + viewNode.Name + ", make sure the view name matches the GameObject name in the Unity scene");
                }
            }

            DestroyViewToPop();
            if (!isDestroyNow)
            {
                RefreshOverlay(actionNode, viewNode);
                Resources.UnloadUnusedAssets();
            }

            // Cleared before the view is notified, so HandleAction can trigger a new action at
            // once. Busy state during OpenView and GainFocus comes from m_NbOpeningViews instead.
            m_IsLoading = false;
            m_IsTriggeringAction = false;

            // The view is notified only if the action had no target view or the target is now on
            // top.
            if (m_ViewStack.Peek() != null &&
                (string.IsNullOrEmpty(actionNodeView) || actionNodeView == m_ViewStack.Peek().Key))
            {
                // Notify the view
                Dictionary<string, object> newParameters = new Dictionary<string, object>();
                // Added first, so a caller or flow parameter with the same key cannot replace it.
                newParameters.Add("FROM", this.LastActiveViewKey);

                if (parameters != null)
                {
                    foreach (KeyValuePair<string, object> parameter in parameters)
                    {
                        AddParameter(newParameters, parameter.Key, parameter.Value);
                    }
                }

                foreach (KeyValuePair<string, object> parameter in this.CurrentViewNode.Parameters)
                {
                    AddParameter(newParameters, parameter.Key, parameter.Value);
                }

                if (isViewWillBeLoaded)
                {
                    m_ViewStack.Peek().OnViewLoaded(newParameters);
                    // The loading screen is hidden after OnViewLoaded and before OpenView, so the
                    // opening transition plays in view.
                    if (actionNode.Loading)
                    {
                        yield return StartCoroutine(HideLoadingScreen());
                    }

                    m_NbOpeningViews++;
                    m_ViewStack.Peek().OpenView(newParameters);
                }
                else if (isViewWillGainFocus)
                {
                    if (actionNode.Loading)
                    {
                        yield return StartCoroutine(HideLoadingScreen());
                    }

                    m_NbOpeningViews++;
                    m_ViewStack.Peek().GainFocus(newParameters);
                }
                else
                {
                    if (actionNode.Loading)
                    {
                        yield return StartCoroutine(HideLoadingScreen());
                    }

                    // The target was already on top, so it only handles the action, and the
                    // sequence completes without waiting for a callback.
                    m_ViewStack.Peek().HandleAction(actionNode.Key, newParameters);
                    OnLoadingSequenceCompleted(onViewDisplayed);
                }

                NotifyObservers(newParameters);
            }
            else
            {
                if (actionNode.Loading)
                {
                    yield return StartCoroutine(HideLoadingScreen());
                }
            }

            // Runs at the end of every display, including one that showed nothing.
            CheckForQueuedActions();
        }
    }

    protected void CheckForQueuedActions()
    {
        // A display just finished... look for action in the queue that were waiting in order to process them
        if (m_QueuedActions != null && m_QueuedActions.Count > 0 && CurrentView != null && CurrentView.HandlesQueuedActions)
        {
            for (int i = 0; i < m_QueuedActions.Count && !IsBusy; ++i)
            {
                var queuedAction = m_QueuedActions[i];

                // Replaying a queued action calls TriggerAction, which can start a new display;
                // replaying stops then, since a busy manager would queue the rest again. The entry
                // is removed before it replays, since a display that ends at once checks the queue
                // again. RemoveAt followed by --i keeps the index on the entry that moved into
                // this slot. The condition accepts actions bound to the current view node and
                // actions bound to none.
                if ((queuedAction.ViewNode != null && queuedAction.ViewNode == CurrentViewNode) ||
                    queuedAction.ViewNode == null)
                {
                    m_QueuedActions.RemoveAt(i);
                    --i;
                    queuedAction.Action();
                }
            }
        }

        // The per-view ClearActionQueue flag and the global flag from the flow file (true unless
        // the file says otherwise) both empty the whole queue here. Any entry not replayed above
        // is dropped.
        if ((CurrentViewNode != null && CurrentViewNode.ClearActionQueue) || m_ClearActionQueue)
        {
            m_QueuedActions.Clear();
        }

        // Reset so that an action arriving during the next busy period is looked up on the current
        // view, not on the view of a finished action.
        m_ViewNodeOnActionTriggered = null;
    }

    /// <summary>
    /// Hides the loading screen and unloads assets.
    /// </summary>
    protected IEnumerator HideLoadingScreen()
    {
        // Hide the loading screen
        bool destroyOnLoad = m_LoadingScreen != null && m_LoadingScreen.DestroyOnHidden;
        HideLoading(OnLoadingScreenHidden);
        while (m_LoadingScreen != null && m_LoadingScreen.IsBusy)
        {
            yield return null;
        }

        // Destroy the loading screen if necessary
        if (destroyOnLoad)
        {
            m_LoadingScreen = null;
            yield return Resources.UnloadUnusedAssets();
        }
    }
    #endregion
    #region Views

    /// <summary>
    /// Pops the current view.
    /// </summary>
    protected void PopView(bool destroyNow = true)
    {
        // Remove the top view of the stack.
        View view = m_ViewStack.Pop();

        m_OverlayStack.Pop();

        if (destroyNow)
        {
            // Deactivated before the unload so the view's cameras stop rendering at once. The
            // scene is unloaded by the view's name, which equals its scene name.
            view.gameObject.SetActiveRecursivelyPre4(false);
            SceneManager.UnloadSceneAsync(view.name);
        }
        else
        {
            m_ViewToPopStack.Add(view);
        }
    }

    /// <summary>
    /// Destroy the views on the stack to pop
    /// </summary>
    protected void DestroyViewToPop()
    {
        // Unloads every deferred view, most recently popped first.
        for (int i = m_ViewToPopStack.Count - 1; i >= 0; --i)
        {
            // Remove the top view of the stack.
            View view = m_ViewToPopStack.Pop();

            //Before we unload the view, we set active false so all our cameras do not remain active.
            view.gameObject.SetActiveRecursivelyPre4(false);

            SceneManager.UnloadSceneAsync(view.name);
        }
    }
    #endregion

    #region Loading

    /// <summary>
    /// Shows the loading screen.
    /// </summary>
    protected void ShowLoading(System.Action show = null, Dictionary<string, object> flowParameters = null)
    {
        if (m_LoadingScreen == null && m_LoadingPrefab != null)
        {
            m_LoadingScreen = Instantiate(m_LoadingPrefab) as LoadingScreen;
            m_LoadingScreen.transform.parent = this.transform;
            m_LoadingScreen.transform.localPosition = new Vector3(0.0f, 0.0f, m_LoadingDepth);
        }

        if (m_LoadingScreen != null)
        {
            // Depth is reapplied on every show because a later flow file can change the static
            // loading depth.
            m_LoadingScreen.transform.localPosition = new Vector3(0.0f, 0.0f, m_LoadingDepth);
            m_LoadingScreen.Show(show,flowParameters);
        }
    }

    /// <summary>
    /// Hides the loading screen.
    /// </summary>
    protected void HideLoading(System.Action hide = null)
    {
        if (m_LoadingScreen != null)
        {
            m_LoadingScreen.Hide(hide);
        }
    }
    #endregion
    #region Overlay

    /// <summary>
    /// Refreshes the overlay.
    /// </summary>
    protected void RefreshOverlay(ActionNode actionNode, ViewNode viewNode)
    {
        float depth = m_OverlayDepth;
        if (this.CurrentView != null && viewNode != null && (m_HasOverlayOffset || viewNode.OverlayOffset.HasValue))
        {
            // The overlay sits at the top view's z plus the offset, but never past the configured
            // overlay depth. Example: top popup at -4, offset 1, depth -2.9 gives min(-3, -2.9) =
            // -3. A view's own offset overrides the global one.
            depth = Mathf.Min(this.CurrentView.transform.localPosition.z + (viewNode.OverlayOffset.HasValue ? viewNode.OverlayOffset.Value : m_OverlayOffset), m_OverlayDepth);
        }
        else if (this.CurrentView != null && m_HasOverlayOffset)
        {
            depth = Mathf.Min(this.CurrentView.transform.localPosition.z + m_OverlayOffset, m_OverlayDepth);
        }

        m_OverlayInstance = RefreshWidget(actionNode, m_OverlayInstance, m_OverlayPrefab, depth, m_OverlayStack);
    }

    protected GameObject RefreshWidget(ActionNode actionNode, GameObject instance, GameObject prefab, float depth , Stack stack)
    {
        bool needWidget = false;
        foreach (bool needed in stack)
        {
            if (needed)
            {
                needWidget = true;
            }
        }

        // Also needed when the action itself opens an overlay popup. This covers the refresh made
        // before that popup has been pushed.
        if (needWidget || (actionNode.Overlay && actionNode.Popup))
        {
            if (instance == null && prefab != null)
            {
                instance = Instantiate(prefab) as GameObject;
                instance.transform.parent = this.transform;
            }

            if (instance != null)
            {
                instance.transform.localPosition = new Vector3(0.0f, 0.0f, depth);
                instance.SetActiveRecursivelyPre4(true);
            }
        }
        else if (instance != null)
        {
            // Deactivated rather than destroyed, so the instance is reused by the next popup.
            instance.SetActiveRecursivelyPre4(false);
        }

        return instance;
    }
    #endregion
    #region Utils

    /// <summary>
    /// Gets the value of the specified parameter.
    /// </summary>
    protected static object GetParameterValue(System.Security.SecurityElement parameter)
    {
        object newValue = null;
        string parameterType = parameter.Attribute("type");

        // An unknown type yields null. Parse failures throw to the caller.
        if (parameterType == "string")
        {
            newValue = parameter.Text;
        }
        else if (parameterType == "bool")
        {
            newValue = bool.Parse(parameter.Text);
        }
        else if (parameterType == "float")
        {
            newValue = float.Parse(parameter.Text);
        }
        else if (parameterType == "int")
        {
            newValue = int.Parse(parameter.Text);
        }

        return newValue;
    }

    /// <summary>
    /// Adds a parameter in the dictionary.
    /// </summary>
    protected void AddParameter(Dictionary<string, object> parameters, string key, object newValue)
    {
        // The first value for a key wins. Later ones are only logged.
        if (!parameters.ContainsKey(key))
        {
            parameters.Add(key, newValue);
        }
        else
        {
            UnityEngine.Debug.Log("Tried to add the parameter " + key + " twice with the values \"" + parameters[key] + "\" and \"" + newValue + "\"");
        }
    }

    /// <summary>
    /// Method triggered when the action triggered has completed.
    /// </summary>
    /// <remarks>
    /// Once called, the callback is called and user input is listened if needed.
    /// </remarks>
    private void OnLoadingSequenceCompleted(OnViewDisplayed viewDisplayedDelegate = null)
    {
        // Re-enables touches that TriggerAction turned off.
        if (viewDisplayedDelegate != null)
        {
            viewDisplayedDelegate();
        }

        if (m_IsIgnoringTouches)
        {
            TouchManager.Instance.IsHandlingTouches = true;
        }
    }

    /// <summary>
    /// Checks if the view is part of a stack, knowing the action the stack will be destroyed.
    /// </summary>
    private bool IsViewWillUnload(View view, ActionNode action)
    {
        int viewIndex = m_ViewStack.IndexOf(action.View);

        // A view unloads if any clause holds. A non-popup action with a target view clears every
        // view. A non-popup action without one clears only the top. The top also goes for an
        // action without a view or one that unstacks the previous popup. Unstack-all removes
        // everything above index 0. Reload removes the target itself. Any view above an existing
        // instance of the target goes too.
        return (!action.Popup && (!string.IsNullOrEmpty(action.View) || m_ViewStack.Peek() == view)) ||
            (m_ViewStack.Peek() == view && (string.IsNullOrEmpty(action.View) || action.UnstackPreviousPopup)) ||
            (action.UnstackAllPopup && m_ViewStack.IndexOf(view) > 0) ||
            (action.Reload && view.Key == action.View) ||
            (viewIndex >= 0 && viewIndex < m_ViewStack.IndexOf(view));
    }

    /// <summary>
    /// Handles the android back button.
    /// </summary>
    [Conditional("UNITY_ANDROID")]
    private void OnAndroidBackButton()
    {
        // Ignored while touches are off, which covers the time an action is in progress when
        // touches are ignored. Priority goes to exit, then the default action, then the back
        // callback.
        if (CurrentViewNode != null && TouchManager.Instance.IsHandlingTouches)
        {
            if (CurrentViewNode.ExitsOnBack)
            {
                ExitToHomeScreen();
            }
            else if (!string.IsNullOrEmpty(CurrentViewNode.DefaultAction))
            {
                TriggerAction(CurrentViewNode.DefaultAction);
            }
            else
            {
                OnBackButtonPressed();
            }
        }
    }

    /// <summary>
    /// Handles the Apple TV back button.
    /// </summary>
    [Conditional("UNITY_TVOS")]
    private void OnAppleTVBackButton()
    {
        if (CurrentViewNode != null && !string.IsNullOrEmpty(CurrentViewNode.DefaultAction))
        {
            TriggerAction(CurrentViewNode.DefaultAction);
        }
    }

    /// <summary>
    /// Gets the key of the view displayed in the specified scene.
    /// </summary>
    private static string GetViewKeyForSceneName(IEnumerable<ViewNode> nodes, string name)
    {
        string key = null;
        if (nodes != null)
        {
            foreach (ViewNode node in nodes)
            {
                if (node != null && node.Name == name)
                {
                    key = node.Key;
                    break;
                }
            }
        }
        return key;
    }
    #endregion

    #region System message box

    /// <summary>
    /// Shows the no wifi popup.
    /// </summary>
    public void ShowNoWifiPopup()
    {
        string message = LocalizationManager.Instance.GetLocalizedString(NO_INTERNET_POPUP_MSG_KEY);
        string title = LocalizationManager.Instance.GetLocalizedString(NO_INTERNET_POPUP_TITLE_KEY);
        string confirmButton = LocalizationManager.Instance.GetLocalizedString(NO_INTERNET_POPUP_CONFIRM_BUTTON);

        // The only button is passed as the cancel button, so pressing it triggers the CLOSE
        // action.
        ShowMessageBox(message, null, confirmButton, title, null, null);
    }

    /// <summary>
    /// Shows a simple yes/no message box. Use closeAction to do an action when the message box is closed.
    /// </summary>
    public void ShowYesNoMessageBox(string message, string title = null, System.Action confirmAction = null, System.Action closeAction = null)
    {
        string confirmButtonText = LocalizationManager.Instance.GetLocalizedString(YES_BUTTON_MSG);
        string cancelButtonText = LocalizationManager.Instance.GetLocalizedString(NO_BUTTON_MSG);

        ShowMessageBox(message, confirmButtonText, cancelButtonText, title, confirmAction, closeAction);
    }

    /// <summary>
    /// Shows a notification message
    /// </summary>
    public void ShowNotificationMessageBox(string message, string title = null, System.Action confirmAction = null, System.Action closeAction = null)
    {
        string confirmButtonText = LocalizationManager.Instance.GetLocalizedString(CONFIRM_BUTTON_MSG_KEY);

        ShowMessageBox(message, confirmButtonText, null, title, confirmAction, closeAction);
    }

    /// <summary>
    /// Shows a notification message
    /// </summary>
    public void ShowNorleRiaNotificationMessageBox(string message, string title = null, System.Action closeAction = null)
    {
        string confirmButtonText = LocalizationManager.Instance.GetLocalizedString(CONFIRM_BUTTON_MSG_KEY);
        Dictionary<string, object> parameters = new Dictionary<string, object>();
        parameters.Add(NorleRiaDialogPopup.TITLE_PARAMETER, title);
        parameters.Add(NorleRiaDialogPopup.MESSAGE_PARAMETER, message);
        parameters.Add(NorleRiaDialogPopup.CLOSE_ACTION_PARAMTER, closeAction);
        parameters.Add(NorleRiaDialogPopup.CONFIRM_TEXT_PARAMETER, confirmButtonText);
        // Shown through a flow action, so it queues or fails like any other action while the
        // manager is busy.
        TriggerAction(GO_TO_NORLERIA_DIALOG_PROMPT, parameters);
    }

    /// <summary>
    /// Will check if there is a wifi connection. If there is no wifi, the trigger will fail.
    /// </summary>
    public void TryTriggerAgeGate(string ageGateKey, Dictionary<string, object> parameters = null, OnViewDisplayed onViewDisplayed = null)
    {
        // When offline, the action is not triggered and the notice is shown instead.
        if (Landano.LandanoInternetReachability.Instance.IsInternetReachable)
        {
            SingletonComponent<FlowManager>.Instance.TriggerAction(ageGateKey, parameters, onViewDisplayed);
        }
        else
        {
            ShowNoWifiPopup();
        }
    }

    /// <summary>
    /// Shows the native popup.
    /// </summary>
    public void ShowNativePopup(string titleKey, string messageKey)
    {
        ShowNativePopup(titleKey, messageKey, CONFIRM_BUTTON_MSG_KEY);
    }

    /// <summary>
    /// Shows the native popup.
    /// </summary>
    public void ShowNativePopup(string titleKey, string messageKey, string buttonKey)
    {
        string title = LocalizationManager.Instance.GetLocalizedString(titleKey);
        string message = LocalizationManager.Instance.GetLocalizedString(messageKey);
        string buttonText = LocalizationManager.Instance.GetLocalizedString(buttonKey);
        // Falls back to the raw key when a lookup returns null or empty.
        Utils.ShowNativePopup(string.IsNullOrEmpty(title) ? titleKey : title,
            string.IsNullOrEmpty(message) ? messageKey : message,
            buttonText,
            null,
            null, true);
    }

    private static void ShowMessageBox(string message, string confirmText = null, string cancelText = null, string title = null, System.Action confirmAction = null, System.Action closeAction = null)
    {
        DialogBuilder builder = new DialogBuilder();
        builder.MessageText = message;
        builder.TitleText = title;
        builder.ConfirmButtonText = confirmText;
        builder.CancelButtonText = cancelText;

        if (closeAction != null)
        {
            builder.Closed += closeAction;
        }

        // Cancel triggers CLOSE only when a cancel button exists. Confirm triggers CLOSE only when
        // a confirm action is given, and only after it.
        if (!string.IsNullOrEmpty(cancelText))
        {
            builder.Cancelled += () => SingletonComponent<FlowManager>.Instance.TriggerAction("CLOSE");
        }

        if (confirmAction != null)
        {
            builder.Confirmed += confirmAction;
            builder.Confirmed += () => SingletonComponent<FlowManager>.Instance.TriggerAction("CLOSE");
        }

        builder.ShowDialog();
    }
    #endregion

    #region ScreenShot Related

    public void SaveScreenshot(FlowManager.eScreenShotKey key, RenderTexture screenShot, System.Action screenshotReleaseAction = null)
    {
        // Releasing first frees the key for Add below, which would throw on a duplicate. A null
        // texture only clears the key.
        ReleaseScreenShot(key);

         if (screenShot == null)
         {
             return;
         }
		
        Texture2D snapshot = new Texture2D(screenShot.width, screenShot.height, TextureFormat.RGB24, false);
        // ReadPixels reads from the active render texture. It is reset afterwards so later
        // rendering is unaffected. RGB24 drops alpha.
        RenderTexture.active = screenShot;

        snapshot.ReadPixels(new Rect(0, 0, screenShot.width, screenShot.height), 0, 0);
        snapshot.Apply();
        RenderTexture.active = null;

        // When a release action is given, the caller keeps ownership of the render texture and
        // must free it there.
        if (screenshotReleaseAction == null )
        {
            CameraUtilities.ReleaseRenderTexture(ref screenShot);
        }
        else
        {
            screenshotReleaseAction();
        }

        m_SavedScreenShots.Add(key, snapshot);
    }

    private Dictionary<string, RenderTexture> m_SavedHeadshots;
    public void SaveClientHeadshots(Dictionary<string, RenderTexture> headshots)
    {
        // The stored dictionary is the caller's own instance, so releasing headshots later clears
        // the caller's dictionary as well.
        ReleaseHeadshots();
        m_SavedHeadshots = headshots;   
    }

    public void SelectClientHeadshot(string clientName)
    {
        if (m_SavedHeadshots != null)
        {
		    RenderTexture target;
            if (m_SavedHeadshots.TryGetValue(clientName, out target))
            {
                // With no release action, SaveScreenshot releases this render texture itself.
                // Removing it from the dictionary first keeps ReleaseHeadshots from releasing it a
                // second time.
                SaveScreenshot(eScreenShotKey.CLIENT, target);
            }

		    //Release all headshots and only save the selected client.
		    m_SavedHeadshots.Remove(clientName);
		    ReleaseHeadshots();
        }
    }
	
	public void ReleaseScreenShot(FlowManager.eScreenShotKey key)
    {
        if (m_SavedScreenShots.ContainsKey(key))
        {
            Destroy(m_SavedScreenShots[key]);
            m_SavedScreenShots.Remove(key);
        }
    }

	public void ReleaseAllScreenShots() {
        List<FlowManager.eScreenShotKey> keys = new List<FlowManager.eScreenShotKey>(m_SavedScreenShots.Keys);
        for (int i = 0; i < keys.Count; i++) {
            Destroy(m_SavedScreenShots[keys[i]]);
        }
        m_SavedScreenShots.Clear();
    }

    /// <summary>
    /// Releases all the saved headshots.
    /// </summary>
    private void ReleaseHeadshots()
    {
        if (m_SavedHeadshots != null)
        {
            RenderTexture headshot;
            foreach (RenderTexture savedHeadshot in m_SavedHeadshots.Values)
            {
                headshot = savedHeadshot;
                CameraUtilities.ReleaseRenderTexture(ref headshot);
            }
            m_SavedHeadshots.Clear();
        }
    }

    #endregion

}
