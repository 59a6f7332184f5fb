/*
 * Shows one social post in a normal and a wide layout, either opened from the social feed or as
 * part of a fame payoff. OnViewLoaded chooses the path once and stores it in m_HasPayoff: a payoff
 * fills the post from FameManager's payoff parameters, captures the panel, writes its pictures to
 * disk and waits for the loading screen to hide before the cellphone pops in. A feed post reads
 * its data from the view parameters and loads the client image and profile picture from disk, and
 * each finished load starts the post transition. m_HasPayoff then drives the opening and closing
 * sequences, the back button and what CloseView passes on. Textures made here are tracked and
 * destroyed in OnDestroy.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using NorleRia.Dressup.Requests;
using TelraTia.Extensions;
using NorleRia.Utilities;
using NorleRia.FameSystem;
using Landano;

public class ClientSocialPostView : View
{
    private const string PARAMETER_SCREENSHOT = "Screenshot";

    /// <summary>
    /// Name given to the render texture that TakeScreenshot captures into.
    /// </summary>
    private const string TEXTURE_NAME = "m_RenderTextureName";
    private const string CLOSE_BUTTON_TEXT_KEY = "EXIT_TEXT_BUTTON";
    private const string COMPLETED_REQUEST_KEY = "CompletedRequest";
    private const string CLIENT_IMAGE_KEY = "ClientImage";
    private const string SOCIAL_FEED_CALLBCK = "FOCUS_LOST_CALLBACK";
    private const string POST_POSITION_KEY = "PostPosition";
    private const string FEED_SCREENSHOT_KEY = "FeedScreenshot";
    /// <summary>
    /// Appended to persistentDataPath; files below it are named by the request's PhotoKey, with
    /// PROFILE_PICTURE_TAG or "WATERMARKED_" in front for the other pictures.
    /// </summary>
    private const string SCREENSHOT_PATH = "/Screenshots/";

    // file path
    private const string FILEPATH_FORMAT = "file://{0}.png";
    private const string PROFILE_PICTURE_TAG = "PROFILE_PICTURE_";

    /// <summary>
    /// Kept so OnDestroy can stop a load that is still running before it writes to destroyed
    /// renderers.
    /// </summary>
    StoppableCoroutine m_ProfilePicLoadCoroutine;
    StoppableCoroutine m_ClientImageLoadCoroutine;

    [SerializeField] PostTransition m_Transition;
    [SerializeField] PostTransition m_TransitionWide;
    /// <summary>
    /// Set from POST_POSITION_KEY on the feed path and zero if that key is absent; PostTransition
    /// uses only its x.
    /// </summary>
    Vector3 m_PostPosition;


    [SerializeField] GameObject m_Panel;
    [SerializeField] Camera m_Camera;
    [SerializeField] Renderer m_Rendderer;
    /// <summary>
    /// Feed path only: the renderer passed under FEED_SCREENSHOT_KEY, whose scale, position and
    /// texture seed both transitions.
    /// </summary>
    Renderer m_SocialFeedBackground;
    /// <summary>
    /// Passed by ref to CameraUtilities for each capture and released in OnDestroy.
    /// </summary>
    RenderTexture m_Texture;

    /// <summary>
    /// Last saved screenshot found in OnViewLoaded; the payoff path writes it to disk under the
    /// plain PhotoKey.
    /// </summary>
    Texture2D m_ConvertedTexture;
    Texture m_ScreenshotTexture;
    // The textures GetTextureData loaded from disk, destroyed with the view
    List<Texture2D> m_LoadedTextures = new List<Texture2D>();
    [SerializeField] Renderer m_PostImageDisplay;
    [SerializeField] GameObject m_ContentAnchor;
    [SerializeField] GameObject m_ContentAnchorWide;
    [SerializeField] Renderer m_ClientProfilePic;
    [SerializeField] SetPostData m_PostData;

    [SerializeField] Renderer m_PostImageDisplayWide;
    [SerializeField] Renderer m_ClientProfilePicWide;
    [SerializeField] SetPostData m_PostDataWide;
    
    [SerializeField] Renderer m_Background;
    [SerializeField] SaveToCameraRoll m_CameraRoll;
    [SerializeField] string m_CloseButtonUpSpriteName;
    [SerializeField] string m_CloseButtonDownSpriteName;

    [Header("Fame payoff")]
    [SerializeField] NorleRia.FamePayoff.FamePayoffContext m_FamePayoffContext;
    /// <summary>
    /// Set only in OnViewLoaded and read by every later step to choose between the payoff and feed
    /// behaviour.
    /// </summary>
    bool m_HasPayoff;
    [SerializeField] Transform m_TargetCellphonePosition;
    RequestData m_ClientRequestData;

    [SerializeField] [Header("Back button")] List<UIButton> m_BackButtons = new List<UIButton>();
    [SerializeField] List<LocalizedText> m_BackButtonTexts = new List<LocalizedText>();

    /// <summary>
    /// Frees every screenshot the flow holds, the capture shown on m_Rendderer, the render texture
    /// and the textures loaded from disk, and stops pending image loads so they cannot write to
    /// destroyed renderers.
    /// </summary>
    protected override void OnDestroy()
    {
        base.OnDestroy();

        // The FlowManager releases are skipped when IsInstanceNull reports no instance.
        if (!SingletonComponent<FlowManager>.IsInstanceNull)
        {
            foreach (FlowManager.eScreenShotKey key in FlowManager.SCREENSHOT_KEYS)
            {
                SingletonComponent<FlowManager>.Instance.ReleaseScreenShot(key);
            }

            // CLIENT and WATERMARKED_SCREENSHOT are released by name as well as the
            // SCREENSHOT_KEYS loop; the payoff path reads both.
            SingletonComponent<FlowManager>.Instance.ReleaseScreenShot(FlowManager.eScreenShotKey.CLIENT);
            SingletonComponent<FlowManager>.Instance.ReleaseScreenShot(FlowManager.eScreenShotKey.WATERMARKED_SCREENSHOT);
        }

        CameraUtilities.ReleaseRenderTexture(ref m_Texture);

        if (m_Rendderer != null)
        {
            // Destroys the capture TakeScreenshot put on this renderer.
            Destroy(m_Rendderer.material.mainTexture);
        }

        if (m_ProfilePicLoadCoroutine != null)
        {
            m_ProfilePicLoadCoroutine.Stop();
        }

        if(m_ClientImageLoadCoroutine != null)
        {
            m_ClientImageLoadCoroutine.Stop();
        }

        // Holds only textures created by GetTextureData; textures handed in by parameters or
        // FlowManager are left alone.
        foreach (Texture2D texture in m_LoadedTextures)
        {
            Destroy(texture);
        }
    }

    public override void OnViewLoaded(Dictionary<string, object> parameters)
    {
        base.OnViewLoaded(parameters);

        // Each key that has a screenshot overwrites the display, so the last key in
        // SCREENSHOT_KEYS order that is present wins; the ContainsKey check keeps a missing key
        // from resetting m_ConvertedTexture to null through the out parameter.
        foreach (FlowManager.eScreenShotKey key in FlowManager.SCREENSHOT_KEYS)
        {
            if (SingletonComponent<FlowManager>.Instance.SavedScreenshots.ContainsKey(key))
            {
                if (SingletonComponent<FlowManager>.Instance.SavedScreenshots.TryGetValue(key, out m_ConvertedTexture))
                {
                    m_PostImageDisplay.material.mainTexture = m_ConvertedTexture;
                    m_PostImageDisplayWide.material.mainTexture = m_ConvertedTexture;
                }
            }
        }
        
        // Assignment replaces whatever handler FlowManager held, which is why GainFocus assigns it
        // again.
        SingletonComponent<FlowManager>.Instance.OnBackButtonPressed = OnAndroidBackButtonPressed;

        // A payoff needs both a serialized payoff context and REQUEST_DATA in the payoff
        // parameters; only then does the back button become a close button.
        if (m_FamePayoffContext != null && Singleton<FameManager>.Instance.FamePayoffParameters != null && Singleton<FameManager>.Instance.FamePayoffParameters.ContainsKey("REQUEST_DATA"))
        {
            SwitchBackToCloseButton();

            // The as cast yields null if the stored value is not a RequestData, which CloseView
            // checks before passing it on.
            m_ClientRequestData = Singleton<FameManager>.Instance.FamePayoffParameters["REQUEST_DATA"] as RequestData;
            m_HasPayoff = true;
        }

        if (m_HasPayoff)
        {
            // GetPostFromPayoff fills the text and profile picture first, so the capture
            // SetUpTransition takes and saves already shows them.
            GetPostFromPayoff();
            SetUpTransition();

            // On the payoff path the content stays visible; the feed path only shows the anchors
            // briefly inside StartTransition.
            m_PostImageDisplay.gameObject.SetActive(true);
            m_PostImageDisplayWide.gameObject.SetActive(true);
            m_ContentAnchor.SetActive(true);
            m_ContentAnchorWide.SetActive(true);
        }
        else
        {
            GetPostFromFeed(parameters);
            // Needs FEED_SCREENSHOT_KEY to have been supplied, since both transitions read
            // m_SocialFeedBackground.
            m_Transition.Initialize(m_PostPosition, m_SocialFeedBackground.transform.localScale, m_SocialFeedBackground.transform.position, m_SocialFeedBackground.material.mainTexture);
            m_TransitionWide.Initialize(m_PostPosition, m_SocialFeedBackground.transform.localScale, m_SocialFeedBackground.transform.position, m_SocialFeedBackground.material.mainTexture);
        }

        SingletonComponent<CellphoneAnimator>.Instance.SetButtonAction("GO_TO_BOUTIQUE");
    }

    public override void GainFocus(Dictionary<string, object> parameters)
    {
        base.GainFocus(parameters);
        
        SingletonComponent<FlowManager>.Instance.OnBackButtonPressed = OnAndroidBackButtonPressed;
    }

    public override void CloseView(Dictionary<string, object> parameters)
    {
        SingletonComponent<TopBarManager>.Instance.DisableGiftButton();
        // Only a payoff passes its request on; Add throws if parameters already holds
        // CLIENT_REQUEST.
        if (m_HasPayoff && m_ClientRequestData != null)
        {
            parameters.Add("CLIENT_REQUEST", m_ClientRequestData);
        }

        base.CloseView(parameters);
    }

    protected override void StartOpeningSequence()
    {
        // For a payoff the opening sequence is started later, as the callback
        // StartFamePayoffContext hands to the payoff context.
        if (!m_HasPayoff)
        {
            base.StartOpeningSequence();
        }
    }

    protected override void StartClosingSequence()
    {
        // For a payoff or that one close action, the panel is captured onto m_Rendderer and hidden
        // so the cellphone hide animates a still image; base.StartClosingSequence runs as the
        // animation's callback.
        if(m_HasPayoff || SingletonComponent<FlowManager>.Instance.LastUsedActionKey == "CLOSE_GLAMGRAM")
        {
            TakeScreenshot();
            m_Panel.SetActive(false);
            m_Rendderer.gameObject.SetActive(true);
            SingletonComponent<SceneTransitionManager>.Instance.TriggerCellphoneHide(m_Rendderer, m_HasPayoff, base.StartClosingSequence);
            // Music is stopped only when this view had a payoff and FameManager no longer reports
            // one.
            if (m_HasPayoff && !Singleton<FameManager>.Instance.HasPayoff)
            {
                AudioManager.Instance.StopMusic();
            }
        }
        else
        {
            base.StartClosingSequence();
        }
    }

    void StartFamePayoffContext()
    {
        if (m_FamePayoffContext != null)
        {
            m_FamePayoffContext.StartContext(base.StartOpeningSequence);
        }
    }

    /// <summary>
    /// Fills whichever layout is active in the hierarchy; for a payoff that layout's message
    /// TextMesh is handed to the payoff context through the payoff parameters, where Add throws if
    /// the key is already there.
    /// </summary>
    void SetClientData(CompletedRequest requestData, bool isPayoff)
    {
        if (m_PostData.gameObject.activeInHierarchy)
        {
            m_PostData.SetData(requestData, isPayoff);

            if (m_HasPayoff)
            {
                Singleton<FameManager>.Instance.FamePayoffParameters.Add(NorleRia.FamePayoff.TypeTextState.TEXT_MESH_PARAMETER, m_PostData.MessageTextMesh);
            }
        }
        else
        {
            m_PostDataWide.SetData(requestData, isPayoff);
            if (m_HasPayoff)
            {
                Singleton<FameManager>.Instance.FamePayoffParameters.Add(NorleRia.FamePayoff.TypeTextState.TEXT_MESH_PARAMETER, m_PostDataWide.MessageTextMesh);
            }
        }

    }

    /// <summary>
    /// Hides the back labels and gives each back button the close sprites; RefreshVisualStartState
    /// applies the new sprite names.
    /// </summary>
    void SwitchBackToCloseButton()
    {
        for (int i = 0; i < m_BackButtonTexts.Count; i++)
        {
            m_BackButtonTexts[i].gameObject.SetActive(false);
        }

        for (int i = 0; i < m_BackButtons.Count; i++)
        {
            m_BackButtons[i].m_ButtonUpSpriteName = m_CloseButtonUpSpriteName;
            m_BackButtons[i].m_ButtonDownSpriteName = m_CloseButtonDownSpriteName;
            m_BackButtons[i].RefreshVisualStartState();
        }
    }

    void TakeScreenshot()
    {   
        // The previous capture is destroyed first, because a payoff captures twice, once in
        // SetUpTransition and again when closing.
        Destroy(m_Rendderer.material.mainTexture);

        CameraUtilityParams param = new CameraUtilityParams(m_Camera, TEXTURE_NAME);
        param.RootObject = m_Panel.transform;
        param.TargetRenderer = m_Rendderer;
        param.Layer = LayerMask.NameToLayer(PARAMETER_SCREENSHOT);
        CameraUtilities.TakeScreenshot(ref m_Texture, param);
    }

    /// <summary>
    /// Clears itself first so it runs once per registration, and is registered only by
    /// SetUpTransition.
    /// </summary>
    void OnLoadingScreenHidden()
    {
        SingletonComponent<FlowManager>.Instance.OnLoadingScreenHidden = null;

        if (m_FamePayoffContext != null)
        {
            SingletonComponent<SceneTransitionManager>.Instance.TriggerCellphonePop(m_TargetCellphonePosition, ShowScreen);
        }
        else
        {
            SingletonComponent<SceneTransitionManager>.Instance.ShowScreen(null, false, m_Panel, m_Rendderer);
        }
    }

    /// <summary>
    /// After the cellphone pop, the screen is shown with StartFamePayoffContext as its completion,
    /// which in turn starts the opening sequence.
    /// </summary>
    void ShowScreen()
    {
        m_Rendderer.gameObject.SetActive(true);
        SingletonComponent<SceneTransitionManager>.Instance.ShowScreen(StartFamePayoffContext, false, m_Panel, m_Rendderer);
    }

    /// <summary>
    /// A payoff leaves for the boutique; a feed post just closes.
    /// </summary>
    void OnAndroidBackButtonPressed()
    {
        if (m_HasPayoff)
        {
            SingletonComponent<FlowManager>.Instance.TriggerAction("GO_TO_BOUTIQUE");
        }
        else
        {
            SingletonComponent<FlowManager>.Instance.TriggerAction("CLOSE");
        }
    }

    #region Transition Setup 
    void SetUpTransition()
    {
        TakeScreenshot();
        // The post as shown is kept for the camera roll, and its pictures are written where a feed
        // post and the camera roll read them.
        FlowManager flow = SingletonComponent<FlowManager>.Instance;
        flow.SaveScreenshot(FlowManager.eScreenShotKey.WATERMARKED_SCREENSHOT, m_Texture, delegate { });
        // The "{0}" slot takes the prefix in front of PhotoKey; with PhotoKey "p7" the three files
        // end in "/Screenshots/p7", "/Screenshots/PROFILE_PICTURE_p7" and
        // "/Screenshots/WATERMARKED_p7". The cast needs the request data to be a CompletedRequest.
        string path = Application.persistentDataPath + SCREENSHOT_PATH + "{0}" + ((CompletedRequest)m_ClientRequestData).PhotoKey;
        CameraUtilities.SaveToFile(m_ConvertedTexture, string.Format(path, string.Empty));
        CameraUtilities.SaveToFile(flow.SavedScreenshots[FlowManager.eScreenShotKey.CLIENT], string.Format(path, PROFILE_PICTURE_TAG));
        CameraUtilities.SaveToFile(flow.SavedScreenshots[FlowManager.eScreenShotKey.WATERMARKED_SCREENSHOT], string.Format(path, "WATERMARKED_"));

        // Panel and renderer stay hidden until OnLoadingScreenHidden shows the screen.
        m_Panel.gameObject.SetActive(false);
        m_Rendderer.enabled = false;

        SingletonComponent<FlowManager>.Instance.OnLoadingScreenHidden = OnLoadingScreenHidden;

        // The START screenshot becomes the background only when present and not null.
        if (SingletonComponent<FlowManager>.Instance.SavedScreenshots.ContainsKey(FlowManager.eScreenShotKey.START))
        {
            if (SingletonComponent<FlowManager>.Instance.SavedScreenshots[FlowManager.eScreenShotKey.START] != null)
            {
                m_Background.material.SetTexture("_MainTex", SingletonComponent<FlowManager>.Instance.SavedScreenshots[FlowManager.eScreenShotKey.START]);
            }
        }

        // Width follows height times the screen ratio: height 10 with ratio 0.5625 gives width
        // 5.625.
        Vector3 newScale = m_Background.transform.localScale;
        newScale.x = newScale.y * HardwareManager.Instance.ScreenRatio;
        m_Background.transform.localScale = newScale;
    }

    /// <summary>
    /// Every key is optional and read independently; the feed background stays hidden on this path.
    /// </summary>
    void GetPostFromFeed(Dictionary<string, object> parameters)
    {
        m_Background.enabled = false;
        object screenshot;
        object clientImage;
        object feedScreenshot;
        object postTransform;
        object socialFeedCallback;
        CompletedRequest requestData = null;

        // The completed request fills the text, points the camera roll at its image and starts
        // loading the profile picture by PhotoKey.
        if (parameters.TryGetValue(COMPLETED_REQUEST_KEY, out screenshot))
        {
            requestData = screenshot as CompletedRequest;
            SetClientData(requestData, false);
            m_CameraRoll.SetImageFilePath(requestData);
            string profilePicPath = string.Format(FILEPATH_FORMAT, Application.persistentDataPath + SCREENSHOT_PATH + PROFILE_PICTURE_TAG + requestData.PhotoKey);
            m_ProfilePicLoadCoroutine = new StoppableCoroutine(this, GetTextureData(profilePicPath));
        }

        if (parameters.TryGetValue(CLIENT_IMAGE_KEY, out clientImage))
        {
            m_PostImageDisplay.material.mainTexture = clientImage as Texture;
            m_PostImageDisplayWide.material.mainTexture = clientImage as Texture;
        }
        else
        {
            string clientImagePath = string.Format(FILEPATH_FORMAT, Application.persistentDataPath + SCREENSHOT_PATH + requestData.PhotoKey);
            m_ClientImageLoadCoroutine = new StoppableCoroutine(this, GetTextureData(clientImagePath, true));
        }

        if (parameters.TryGetValue(FEED_SCREENSHOT_KEY, out feedScreenshot))
        {
            m_SocialFeedBackground = feedScreenshot as Renderer;
            m_SocialFeedBackground.gameObject.SetActive(false);
        }


        if (parameters.TryGetValue(POST_POSITION_KEY, out postTransform))
        {
            // Unboxing cast, so the value must be a boxed Vector3.
            m_PostPosition = (Vector3) postTransform;
        }

        // Invoked last, after all other parameters have been read.
        if (parameters.TryGetValue(SOCIAL_FEED_CALLBCK, out socialFeedCallback))
        {
            Action callback = socialFeedCallback as Action;
            if(callback != null)
            {
                callback();
            }
        }
    }

    void GetPostFromPayoff()
    {
        // Text mesh and the at-symbol callback are added to the payoff parameters before
        // Initialize, so the context receives both; the CLIENT screenshot must exist or the
        // indexer throws.
        SetClientData(Singleton<FameManager>.Instance.FamePayoffParameters["REQUEST_DATA"] as CompletedRequest, true);
        Action atSymbolCallback = SetAtSymbolColour;
        Singleton<FameManager>.Instance.FamePayoffParameters.Add(NorleRia.FamePayoff.TypeTextState.AT_SYMBOL_CALLBACK_PARAMETER, atSymbolCallback);
        m_FamePayoffContext.Initialize(Singleton<FameManager>.Instance.FamePayoffParameters, false, true);
        m_ClientProfilePic.material.mainTexture = SingletonComponent<FlowManager>.Instance.SavedScreenshots[FlowManager.eScreenShotKey.CLIENT];
        m_ClientProfilePicWide.material.mainTexture = SingletonComponent<FlowManager>.Instance.SavedScreenshots[FlowManager.eScreenShotKey.CLIENT];
    }

    /// <summary>
    /// Uses the same active-layout test as SetClientData, so it recolours the message that was
    /// filled.
    /// </summary>
    void SetAtSymbolColour()
    {
        if (m_PostData.gameObject.activeInHierarchy)
        {
            m_PostData.SetAtSymbolColor(m_PostData.MessageTextMesh.text);
        }
        else
        {
            m_PostDataWide.SetAtSymbolColor(m_PostDataWide.MessageTextMesh.text);
        }
    }

    /// <summary>
    /// Anchors are enabled just long enough for each transition to capture its content, then hidden
    /// again.
    /// </summary>
    void StartTransition()
    {
        m_ContentAnchor.SetActive(true);
        m_ContentAnchorWide.SetActive(true);
        m_Transition.TriggerPostTransition();
        m_TransitionWide.TriggerPostTransition();
        m_ContentAnchor.SetActive(false);
        m_ContentAnchorWide.SetActive(false);
    }


    /// <summary>
    /// Loads a file URL into a new texture for either the post image or the profile picture.
    /// StartTransition runs after every load, failed or not, so a feed post that loads both images
    /// triggers it twice.
    /// </summary>
    IEnumerator GetTextureData(string texturePath, bool isClientImage = false)
    {
        var request = UnityWebRequest.Get(texturePath);

        DownloadHandlerBuffer buffer = new DownloadHandlerBuffer();

        request.downloadHandler = buffer;

        yield return request.SendWebRequest();


        if (string.IsNullOrEmpty(request.error))
        {
            byte[] data = buffer.data;

            // The 100 by 100 size is a starting size; LoadImage resizes the texture to the decoded
            // image.
            Texture2D tex = new Texture2D(100, 100, TextureFormat.RGBA32, false, true);
            tex.LoadImage(data);
            tex.Apply();
            m_LoadedTextures.Add(tex);

            if (isClientImage)
            {
                m_PostImageDisplay.material.mainTexture = tex;
                m_PostImageDisplayWide.material.mainTexture = tex;
            }
            else
            {
                m_ClientProfilePic.material.mainTexture = tex;
                m_ClientProfilePicWide.material.mainTexture = tex;
            }
        }
        else
        {
            Debug.LogErrorFormat("Error loading Texture '{0}': {1}", request.uri, request.error);
        }

        // Disposed only after the buffer has been read.
        request.Dispose();

        StartTransition();
    }

    #endregion
}
