using UnityEngine;

/// <summary>
/// Colour helpers.
/// </summary>
public static class ColorExtensions
{
    /// <summary>
    /// The colour with red, green and blue moved towards black by the amount: 0 keeps the colour,
    /// 0.5 halves it and 1 gives black. Alpha is kept.
    /// </summary>
    public static Color32 Darken(this Color32 color, float amount)
    {
        float scale = 1f - Mathf.Clamp01(amount);
        return new Color32((byte)(color.r * scale), (byte)(color.g * scale), (byte)(color.b * scale), color.a);
    }

    /// <summary>
    /// The colour as rich-text hex, red, green, blue and alpha: opaque red gives FF0000FF.
    /// </summary>
    public static string ToHex(this Color color)
    {
        Color32 color32 = color;
        return string.Format("{0:X2}{1:X2}{2:X2}{3:X2}", color32.r, color32.g, color32.b, color32.a);
    }
}
