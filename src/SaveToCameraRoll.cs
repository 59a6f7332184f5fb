/*
 * Saves a post's watermarked screenshot to the device photo library when either download button
 * fires. The image is taken from the flow manager's saved screenshots when one is there. Otherwise
 * it is read from the PNG path built by SetImageFilePath. The native image manager saves it and
 * reports back. A successful save plays a flash effect and unhooks both buttons; when the download
 * animation later completes, a confirmation is shown with desaturation as its callback, and
 * telemetry is sent. Low storage or denied photo permission shows a message instead and greys out
 * the buttons.
 */
using UnityEngine;
using TelraTia.LandanoAnimations;
using TelraTia.Extensions;
using System.Collections;
using UnityEngine.Networking;
using System;

public class SaveToCameraRoll : MonoBehaviour
{
    private const string RENDER_TEXTURE_NAME = "RenderTexture_SaveToCameraRoll";

    private Texture2D m_PostScreenshot;
    /// <summary>
    /// Set by a successful save and cleared once the confirmation is shown, so the confirmation
    /// appears only once per save.
    /// </summary>
    private bool m_ImageSaved;
       
    private const string SAVED_TO_LIBRARY_TITLE = "PHOTO_CONFIRMATION_TITLE";
    private const string SAVED_TO_LIBRARY = "SAVED_TO_PHOTO_LIBRARY";
    private const string PERMISSION_DENIED = "PHOTOS_RESTRICTION_TEXT_ANDROID";
    private const string APP_NAME_TEXT_ID = "Project Name";
    private const string APP_TITLE = "APP_TITLE";
    private const string DESATURATE_SHADER = "AlriLix/AlriLix-GrayScale";
    private const string DESATURATION_RATIO = "_DesaturationRatio";
    private const string SCREENSHOT_PATH = "/Screenshots/";
    private const string FILEPATH_FORMAT = "file://{0}.png";
    private const string WATERMARK_TAG = "WATERMARKED_";
    /// <summary>
    /// When free space is at or below this value, no save is attempted.
    /// </summary>
    private const float MIN_AVAILABLE_DISK_SPACE_MB = 5;
    private const string NO_MEMORY_LOCALIZATION_KEY = "NOMEMORY_POPUP";

    [SerializeField]
    private NativeImageManager m_ImageManager;
    [SerializeField]
    private UIButton m_DownloadButton;
    [SerializeField]
    private UIButton m_DownloadButtonWide;

    [Header("Screenshot")]
    [SerializeField]
    private Camera m_Camera;
    [SerializeField]
    private Transform m_RootObject;
    [SerializeField]
    private Renderer m_Renderer;

    private RenderTexture m_RenderTexture;

    private string m_ImageFilePath;
    private StoppableCoroutine m_ImageLoadCoroutine;

    [Header("VFX")]
    [SerializeField]
    private UnityEngine.Playables.PlayableDirector m_FlashVFX;

    private void Awake()
    {
        m_DownloadButton.ButtonFiredResponse += SavePostToCameraRoll; ;
        m_DownloadButtonWide.ButtonFiredResponse += SavePostToCameraRoll;
        // Permission results come back into the save flow through OnPermissionGranted.
        m_ImageManager.OnPhotosAuthorization += OnPermissionGranted;
        m_ImageManager.ImageSaveResultCallback = OnImageSaved;
    }

    void OnDestroy()
    {
        // Stops a pending file load so that it does not finish after this object is destroyed.
        if (m_ImageLoadCoroutine != null)
        {
            m_ImageLoadCoroutine.Stop();
        }      
    }

    public void SetImageFilePath(NorleRia.Dressup.Requests.CompletedRequest request)
    {
        m_ImageFilePath = string.Format(FILEPATH_FORMAT, Application.persistentDataPath + SCREENSHOT_PATH + WATERMARK_TAG + request.PhotoKey);
    }

    // On click
    public void SavePostToCameraRoll()
    {
        if (Utils.GetPreciseDeviceFreeSpace() <= MIN_AVAILABLE_DISK_SPACE_MB)
        {
            TriggerLowStoragePopup();
        }
        else
        {
            TriggerSaveToCameraRoll();
        }
    }

    public void OnDownloadAnimationComplete()
    {
        // Does nothing unless a save succeeded; clearing the flag makes later animation
        // completions do nothing.
        if ( m_ImageSaved )
        {
            string title = LocalizationManager.Instance.GetLocalizedString(SAVED_TO_LIBRARY_TITLE);
            string message = LocalizationManager.Instance.GetLocalizedString(SAVED_TO_LIBRARY);
            FlowManager.Instance.ShowNorleRiaNotificationMessageBox(message, title, DesaturateDownloadButton);

            string gotoLocation = "kittygram";
            // The telemetry location is "payoff" when the current view node key contains PAYOFF,
            // and "kittygram" otherwise.
            if ( FlowManager.Instance.CurrentViewNode.Key.Contains("PAYOFF") )
            {
                gotoLocation = "payoff";
            }
            Telemetry.DownloadPicture(gotoLocation);
            m_ImageSaved = false;
        }
    }

    private void TriggerSaveToCameraRoll()
    {
        // The in-memory watermarked screenshot is used before the file. With neither one and no
        // path set, nothing happens.
        if (FlowManager.Instance.SavedScreenshots.ContainsKey(FlowManager.eScreenShotKey.WATERMARKED_SCREENSHOT))
        {
            m_PostScreenshot = FlowManager.Instance.SavedScreenshots[FlowManager.eScreenShotKey.WATERMARKED_SCREENSHOT];
            ImageLoadComplete();
        }
        else if (!string.IsNullOrEmpty(m_ImageFilePath))
        {
            // The coroutine calls ImageLoadComplete when it finishes, whether or not the load
            // worked.
            m_ImageLoadCoroutine = new StoppableCoroutine(this, GetTextureData(m_ImageFilePath));
        }
    }

    private void ImageLoadComplete()
    {
        if (m_PostScreenshot != null)
        {
            // The texture's name is used as the saved image's name.
            m_ImageManager.SaveImageToLibrary(m_PostScreenshot, m_PostScreenshot.name);
        }
        else
        {
            Debug.LogWarning("Somthing went wrong while saving the render texture.");
        }
    }

    private void OnPermissionGranted(Permissions.eStatusType status)
    {
        // On grant, it unsubscribes so later grants cannot start another save, then reruns the
        // full save, including the free-space check. Statuses other than GRANTED and DENIED are
        // ignored.
        if (status == Permissions.eStatusType.GRANTED)
        {
            m_ImageManager.OnPhotosAuthorization -= OnPermissionGranted;
            SavePostToCameraRoll();
        }
        else if (status == Permissions.eStatusType.DENIED)
        {
            DesaturateDownloadButton();
            ShowPermissionDeniedPopup();
        }
    }

    private void OnImageSaved(NativeImageManager.eImageSaveResult result)
    {
        // A failed save leaves both buttons and the result callback hooked, so the button can
        // start the save again.
        if (result == NativeImageManager.eImageSaveResult.SUCCESS)
        {
            m_FlashVFX.Play();

            m_DownloadButton.ButtonFiredResponse -= SavePostToCameraRoll;
            m_DownloadButtonWide.ButtonFiredResponse -= SavePostToCameraRoll;
            m_ImageManager.ImageSaveResultCallback = null;
            m_ImageSaved = true;
        }
    }

    private void DesaturateDownloadButton()
    {
        m_DownloadButton.SetEnabled(false);
        m_DownloadButtonWide.SetEnabled(false);
        MeshRenderer renderer = null;
        // If both buttons are active, the wide button's renderer is used; only one renderer gets
        // the grayscale shader.
        if (m_DownloadButton.gameObject.activeInHierarchy)
        {
            renderer = m_DownloadButton.GetComponentInChildren<MeshRenderer>();
        }
        if (m_DownloadButtonWide.gameObject.activeInHierarchy)
        {
            renderer = m_DownloadButtonWide.GetComponentInChildren<MeshRenderer>();
        }
        if (renderer != null)
        {
            renderer.material.shader = Shader.Find(DESATURATE_SHADER);
            renderer.material.SetFloat(DESATURATION_RATIO, 1);
        }
    }

    private void ShowPermissionDeniedPopup()
    {
        string message = LocalizationManager.Instance.GetLocalizedString(PERMISSION_DENIED);
        // Replaces the app-name placeholder in the localized text with the localized app title.
        message = message.Replace(APP_NAME_TEXT_ID, LocalizationManager.Instance.GetLocalizedString(APP_TITLE));
        FlowManager.Instance.ShowNorleRiaNotificationMessageBox(message, null, null);
    }

    private IEnumerator GetTextureData(string texturePath)
    {
        UnityWebRequest request = UnityWebRequest.Get(texturePath);
        DownloadHandlerBuffer buffer = new DownloadHandlerBuffer();
        request.downloadHandler = buffer;
        yield return request.SendWebRequest();
        if (String.IsNullOrEmpty(request.error))
        {
            byte[] results = buffer.data;
            // The 100x100 size is only a starting size; LoadImage resizes the texture to the PNG's
            // dimensions.
            Texture2D texture = new Texture2D(100, 100, TextureFormat.RGBA32, false, true);
            texture.LoadImage(results);
            texture.Apply();
            m_PostScreenshot = texture;
        }
        else
        {
            Debug.LogErrorFormat("Error loading Texture '{0}': {1}", request.uri, request.error);
        }
        // On error, m_PostScreenshot keeps any earlier texture, or stays null, in which case
        // ImageLoadComplete logs a warning.
        request.Dispose();
        ImageLoadComplete();      
    }

    private void TriggerLowStoragePopup()
    {
        string message = LocalizationManager.Instance.GetLocalizedString(NO_MEMORY_LOCALIZATION_KEY);
        FlowManager.Instance.ShowNorleRiaNotificationMessageBox(message, null, DesaturateDownloadButton);
    }
}
