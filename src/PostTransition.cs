/*
 * Plays the animation that carries a post from its place in the feed into the full view.
 * Initialize places the image's start point at the feed post's x and puts the feed snapshot behind
 * it. TriggerPostTransition then captures the live content into a render texture, hides that
 * content, resets both movers and plays the timeline, and OnTransitionEnded shows the content
 * again. The render texture and the background texture are destroyed with this component.
 */
using UnityEngine;
using UnityEngine.Playables;
using NorleRia.Utilities;

public class PostTransition : MonoBehaviour
{

    private const string LAYER_NAME = "Screenshot";
    private const string TEXTURE_NAME = "RenderTexture_PostTransition";

    [Header("Transition Animation")]
    [SerializeField] PlayableDirector m_TransitionVFX;

    [SerializeField] GameObject m_ContentAnchor;
    [SerializeField] Renderer m_ContentScreenshot;
    [SerializeField] Renderer m_BackgroundScreenshot;

    [SerializeField] Camera m_Camera;
    RenderTexture m_RenderTexture;

    [SerializeField] MoveToTarget m_TextMovement;
    [SerializeField] MoveToTarget m_ImageMovement;

    void OnDestroy()
    {
        CameraUtilities.ReleaseRenderTexture(ref m_RenderTexture);

        if(m_BackgroundScreenshot != null)
        {
            Destroy(m_BackgroundScreenshot.material.mainTexture);
        }
    }

    public void Initialize(Vector3 postStartingPosition, Vector3 backgroundScale, Vector3 backgroundPosition, Texture backgroundImage)
    {
        SetPostPosition(postStartingPosition);
        SetBackgroundImage(backgroundScale, backgroundPosition, backgroundImage);
    }

    public void SetBackgroundImage(Vector3 scale, Vector3 position, Texture image)
    {
        // The texture passed in becomes owned here: it is destroyed by the next call or by
        // OnDestroy.
        Destroy(m_BackgroundScreenshot.material.mainTexture);
        m_BackgroundScreenshot.gameObject.SetActive(true);
        m_BackgroundScreenshot.material.mainTexture = image;
        m_BackgroundScreenshot.transform.localScale = scale;
        // Only x and y come from the feed; z is kept so depth order is unchanged.
        m_BackgroundScreenshot.transform.position = new Vector3(position.x, position.y, m_BackgroundScreenshot.transform.position.z);
    }

    public void SetPostPosition(Vector3 startingPos)
    {
        // Only the feed post's x is taken; the start target's y and z stay as set.
        m_ImageMovement.m_StartingTarget.position = new Vector3(startingPos.x, m_ImageMovement.m_StartingTarget.position.y, m_ImageMovement.m_StartingTarget.position.z);
    }

    public void TriggerPostTransition()
    {
        TakeScreenshot();
        m_ContentAnchor.SetActive(false);
        m_TextMovement.ResetStartingPositon();
        m_ImageMovement.ResetStartingPositon();
        m_TransitionVFX.Play();
    }

    public void OnTransitionEnded()
    {
        m_ContentAnchor.SetActive(true);
    }

    void TakeScreenshot()
    {
        // The GameObject name is appended so the normal and wide transitions get distinct texture
        // names.
        CameraUtilityParams param = new CameraUtilityParams(m_Camera, TEXTURE_NAME + this.gameObject.name);
        param.RootObject = m_ContentAnchor.transform;
        param.TargetRenderer = m_ContentScreenshot;
        param.RenderTexFormat = RenderTextureFormat.RGB565;
        param.PowerOfTwo = CameraUtilities.ePowerOfTwo.HIGHER;
        param.Layer = LayerMask.NameToLayer(LAYER_NAME);
        CameraUtilities.TakeScreenshot(ref m_RenderTexture, param);
        m_ContentScreenshot.gameObject.SetActive(false);
    }
}
