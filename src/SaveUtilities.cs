using System.Globalization;
using UnityEngine;

/// <summary>
/// Reads back values that were saved as text.
/// </summary>
public static class SaveUtilities
{
    #region Public methods

    /// <summary>
    /// Parses a vector written by Vector3.ToString, e.g. "(0.0000, 1.5000, 45.0000)".
    /// </summary>
    public static Vector3 ParseVector3(string text)
    {
        string[] parts = text.Trim('(', ')', ' ').Split(',');
        return new Vector3(float.Parse(parts[0], CultureInfo.InvariantCulture), float.Parse(parts[1], CultureInfo.InvariantCulture), float.Parse(parts[2], CultureInfo.InvariantCulture));
    }

    /// <summary>
    /// Debug: wipes the player's progress, the save data and the preferences, and quits, so that
    /// the game starts anew.
    /// </summary>
    public static void GameReset()
    {
        SaveManager.Instance.Clear();
        PlayerPrefs.DeleteAll();
        Application.Quit();
    }

    #endregion
}
