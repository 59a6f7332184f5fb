using System;
using UnityEngine;

/// <summary>
/// The device permissions the game asks for: here, the photo library's.
/// </summary>
public static class Permissions
{
    public enum eStatusType
    {
        NOT_DETERMINED,
        GRANTED,
        DENIED,
    }

    #region Public methods

    /// <summary>
    /// Asks the device for the photo library's permission and answers with its status.
    /// </summary>
    public static void RequestPhotosPermission(Action<eStatusType> onAnswered)
    {
        PhotoLibrary.RequestPermission(isGranted => onAnswered(isGranted ? eStatusType.GRANTED : eStatusType.DENIED));
    }

    #endregion
}
