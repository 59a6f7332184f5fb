using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The transitions between screens: a screen that covers the scene (hide) and uncovers it (show),
/// the cellphone pop, and screenshots of the main camera.
/// </summary>
public class SceneTransitionManager : SingletonComponent<SceneTransitionManager>
{
    #region Fields

    /// <summary>
    /// The screen laid over the scene; its alpha is 1 when the scene is covered.
    /// </summary>
    [SerializeField]
    private Renderer m_Screen;

    [SerializeField]
    private float m_TransitionTime = 0.3f;

    private readonly List<RenderTexture> m_Screenshots = new List<RenderTexture>();

    #endregion

    #region Properties

    /// <summary>
    /// Whether the cellphone comes back into view once the next hide transition is over.
    /// </summary>
    public bool ShouldCellReturn { get; set; }

    #endregion

    #region Public methods

    /// <summary>
    /// Uncovers the scene, then calls onDone.
    /// </summary>
    public void ShowScreen(Action onDone, bool immediate)
    {
        Fade(0f, null, immediate, onDone);
    }

    /// <summary>
    /// Uncovers the scene on the screen's capture of the panel, then puts the live panel in the
    /// capture's place and calls onDone.
    /// </summary>
    public void ShowScreen(Action onDone, bool immediate, GameObject panel, Renderer screen)
    {
        screen.enabled = true;
        ShowScreen(() =>
        {
            panel.SetActive(true);
            screen.gameObject.SetActive(false);
            if (onDone != null)
            {
                onDone();
            }
        }, immediate);
    }

    /// <summary>
    /// Uncovers the scene.
    /// </summary>
    public void ShowScreenFadeIn()
    {
        ShowScreen(null, false);
    }

    /// <summary>
    /// Covers the scene, the overlay (if any) with it, then calls onDone.
    /// </summary>
    public void HideScreen(Action onDone, Renderer overlay)
    {
        Fade(1f, overlay, false, onDone);
    }

    /// <summary>
    /// Moves the cellphone to the target, then calls onDone.
    /// </summary>
    public void TriggerCellphonePop(Transform target, Action onDone)
    {
        Transform phone = CellphoneAnimator.Instance.transform;
        Vector3 from = phone.position;
        StartCoroutine(InterpolateValue.Animate(m_TransitionTime, r => phone.position = Vector3.Lerp(from, target.position, r), onDone));
    }

    /// <summary>
    /// Slides the screen's capture down out of view with the cellphone, which hides as well when
    /// hideCellphone, then hides the capture and calls onDone.
    /// </summary>
    public void TriggerCellphoneHide(Renderer screen, bool hideCellphone, Action onDone)
    {
        if (hideCellphone)
        {
            CellphoneAnimator.Instance.Hide(false);
        }
        Transform capture = screen.transform;
        Vector3 from = capture.position;
        Vector3 to = from + Vector3.down * 2f * CameraManager.Instance.MainCamera.orthographicSize;
        StartCoroutine(InterpolateValue.Animate(m_TransitionTime, r => capture.position = Vector3.Lerp(from, to, r), () =>
        {
            screen.gameObject.SetActive(false);
            if (ShouldCellReturn)
            {
                ShouldCellReturn = false;
                CellphoneAnimator.Instance.Show(false);
            }
            if (onDone != null)
            {
                onDone();
            }
        }));
    }

    /// <summary>
    /// Stops the transitions under way where they stand.
    /// </summary>
    public void ClearAllTransitions()
    {
        StopAllCoroutines();
    }

    /// <summary>
    /// Renders the main camera's layers of that mask into target (made when null); the texture
    /// is kept until ReleaseScreenShots.
    /// </summary>
    public void TakeScreenshot(int cullingMask, ref RenderTexture target)
    {
        if (target == null)
        {
            target = new RenderTexture(Screen.width, Screen.height, 24);
            m_Screenshots.Add(target);
        }
        Camera camera = CameraManager.Instance.MainCamera;
        RenderTexture previousTarget = camera.targetTexture;
        int previousMask = camera.cullingMask;
        camera.targetTexture = target;
        camera.cullingMask = cullingMask;
        camera.Render();
        camera.targetTexture = previousTarget;
        camera.cullingMask = previousMask;
    }

    /// <summary>
    /// A screenshot of the named layers.
    /// </summary>
    public RenderTexture TakeScreenshot(List<string> layerNames)
    {
        int mask = 0;
        foreach (string layerName in layerNames)
        {
            mask |= 1 << LayerMask.NameToLayer(layerName);
        }
        RenderTexture screenshot = null;
        TakeScreenshot(mask, ref screenshot);
        return screenshot;
    }

    /// <summary>
    /// Releases the screenshots taken.
    /// </summary>
    public void ReleaseScreenShots()
    {
        foreach (RenderTexture screenshot in m_Screenshots)
        {
            screenshot.Release();
        }
        m_Screenshots.Clear();
    }

    #endregion

    #region Private methods

    private void Fade(float alpha, Renderer overlay, bool immediate, Action onDone)
    {
        StopAllCoroutines();
        float from = m_Screen != null ? m_Screen.material.color.a : 1f - alpha;
        StartCoroutine(InterpolateValue.Animate(immediate ? 0f : m_TransitionTime, r =>
        {
            SetAlpha(m_Screen, Mathf.Lerp(from, alpha, r));
            SetAlpha(overlay, Mathf.Lerp(from, alpha, r));
        }, onDone));
    }

    private static void SetAlpha(Renderer renderer, float alpha)
    {
        if (renderer != null)
        {
            Color color = renderer.material.color;
            color.a = alpha;
            renderer.material.color = color;
        }
    }

    #endregion
}
