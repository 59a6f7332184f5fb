using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Easing curves: each maps a ratio from 0 to 1 onto an eased ratio from 0 to 1.
/// </summary>
public static class InterpolateValue
{
    #region Definitions

    public enum EaseType
    {
        Linear,
        EaseIn,
        EaseOut,
        EaseInOut
    }

    #endregion

    #region Public methods

    /// <summary>
    /// The eased value of a ratio (clamped to 0..1).
    /// </summary>
    public static float GetValue(EaseType easeType, float ratio)
    {
        float t = Mathf.Clamp01(ratio);
        switch (easeType)
        {
            case EaseType.EaseIn:
                return t * t;
            case EaseType.EaseOut:
                return t * (2f - t);
            case EaseType.EaseInOut:
                return t < 0.5f ? 2f * t * t : -1f + (4f - 2f * t) * t;
            default:
                return t;
        }
    }

    /// <summary>
    /// start + change × the eased value of the ratio.
    /// </summary>
    public static float GetValue(EaseType easeType, float change, float ratio, float start)
    {
        return start + change * GetValue(easeType, ratio);
    }

    /// <summary>
    /// A coroutine that calls onUpdate every frame with the part of the time gone (0 to 1), then
    /// onDone; a time of zero or less does both at once.
    /// </summary>
    public static IEnumerator Animate(float time, Action<float> onUpdate, Action onDone)
    {
        for (float elapsed = 0f; elapsed < time; elapsed += Time.deltaTime)
        {
            onUpdate(elapsed / time);
            yield return null;
        }
        onUpdate(1f);
        if (onDone != null)
        {
            onDone();
        }
    }

    #endregion
}
