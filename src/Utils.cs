using System;
using UnityEngine;

/// <summary>
/// Device helpers.
/// </summary>
public static class Utils
{
    /// <summary>
    /// Shows a system message box. Here, with no system UI, it is written to the log and answered
    /// at once: confirmed when it has no cancel button.
    /// </summary>
    public static void ShowNativePopup(string title, string message, string confirmText, string cancelText, Action<bool> onClosed, bool isCancelable)
    {
        Debug.Log(string.Format("[Native popup] {0}: {1} [{2}]{3}", title, message, confirmText, string.IsNullOrEmpty(cancelText) ? string.Empty : " [" + cancelText + "]"));
        if (onClosed != null)
        {
            onClosed(string.IsNullOrEmpty(cancelText));
        }
    }

    /// <summary>
    /// The device's free storage, in megabytes.
    /// </summary>
    public static float GetPreciseDeviceFreeSpace()
    {
        return PhotoLibrary.FreeSpaceMB;
    }
}
