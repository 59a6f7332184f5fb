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

    #endregion
}
