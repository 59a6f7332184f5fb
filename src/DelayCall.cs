using System;
using System.Collections;

/// <summary>
/// Calls an action later, from a component that lives across scenes.
/// </summary>
public class DelayCall : SingletonComponent<DelayCall>
{
    #region Public methods

    /// <summary>
    /// Calls the action on the next frame.
    /// </summary>
    public static void ByOneFrame(Action action)
    {
        Instance.StartCoroutine(CallNextFrame(action));
    }

    #endregion

    #region Private methods

    private static IEnumerator CallNextFrame(Action action)
    {
        yield return null;
        action();
    }

    #endregion
}
