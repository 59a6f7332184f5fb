using UnityEngine;

/// <summary>
/// Gives the game's cameras: the main camera that looks at the scene and the camera of the UI.
/// </summary>
public class CameraManager : SingletonComponent<CameraManager>
{
    #region Fields

    [SerializeField]
    private Camera m_MainCamera;

    [SerializeField]
    private Camera m_GUICamera;

    #endregion

    #region Properties

    /// <summary>
    /// The set main camera, else the camera tagged MainCamera.
    /// </summary>
    public Camera MainCamera
    {
        get { return m_MainCamera != null ? m_MainCamera : Camera.main; }
    }

    /// <summary>
    /// The set UI camera, else the main camera.
    /// </summary>
    public Camera GUICamera
    {
        get { return m_GUICamera != null ? m_GUICamera : MainCamera; }
    }

    #endregion

    #region Public methods

    /// <summary>
    /// Takes the main camera of the scene just loaded.
    /// </summary>
    public static void Init()
    {
        Instance.m_MainCamera = Camera.main;
    }

    #endregion
}
