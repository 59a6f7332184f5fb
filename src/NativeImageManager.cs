using System;
using UnityEngine;

/// <summary>
/// Saves images to the device's photo library. The first save asks for the permission and
/// reports the answer through OnPhotosAuthorization; once granted, images are saved and each
/// save's result goes to ImageSaveResultCallback.
/// </summary>
public class NativeImageManager : MonoBehaviour
{
    public enum eImageSaveResult
    {
        SUCCESS,
        FAILURE,
    }

    #region Fields

    /// <summary>
    /// Raised with the permission's status when the device answers.
    /// </summary>
    public event Action<Permissions.eStatusType> OnPhotosAuthorization;

    /// <summary>
    /// Called with the result of each save.
    /// </summary>
    public Action<eImageSaveResult> ImageSaveResultCallback;

    private Permissions.eStatusType m_Status = Permissions.eStatusType.NOT_DETERMINED;

    #endregion

    #region Public methods

    /// <summary>
    /// Saves the texture as a PNG under that name; without the permission, asks for it instead.
    /// </summary>
    public void SaveImageToLibrary(Texture2D texture, string name)
    {
        if (m_Status != Permissions.eStatusType.GRANTED)
        {
            Permissions.RequestPhotosPermission(OnPermissionAnswered);
            return;
        }

        bool isSaved = PhotoLibrary.SaveImage(texture.EncodeToPNG(), name);
        if (ImageSaveResultCallback != null)
        {
            ImageSaveResultCallback(isSaved ? eImageSaveResult.SUCCESS : eImageSaveResult.FAILURE);
        }
    }

    #endregion

    #region Private methods

    private void OnPermissionAnswered(Permissions.eStatusType status)
    {
        m_Status = status;
        if (OnPhotosAuthorization != null)
        {
            OnPhotosAuthorization(status);
        }
    }

    #endregion
}
