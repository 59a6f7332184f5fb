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
}
