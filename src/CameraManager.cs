using UnityEngine;

/// <summary>
/// Gives the scene's cameras to the code that draws or places things with them.
/// </summary>
public class CameraManager : Singleton<CameraManager>
{
    #region Fields

    private Camera m_MainCamera;

    #endregion

    #region Properties

    /// <summary>
    /// The scene's camera tagged MainCamera, found when first asked for.
    /// </summary>
    public Camera MainCamera
    {
        get
        {
            if (m_MainCamera == null)
            {
                m_MainCamera = Camera.main;
            }
            return m_MainCamera;
        }
    }

    #endregion

    #region Public methods

    /// <summary>
    /// Finds the cameras of the scene just loaded.
    /// </summary>
    public static void Init()
    {
        Instance.m_MainCamera = Camera.main;
    }

    #endregion
}
