using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Calls an action later, from a component that lives across scenes. A call by seconds has an id
/// that cancels it until it runs.
/// </summary>
public class DelayCall : SingletonComponent<DelayCall>
{
    #region Fields

    private static int s_NextId;

    private static readonly Dictionary<int, Coroutine> s_Calls = new Dictionary<int, Coroutine>();

    #endregion

    #region Public methods

    /// <summary>
    /// Calls the action on the next frame.
    /// </summary>
    public static void ByOneFrame(Action action)
    {
        Instance.StartCoroutine(CallNextFrame(action));
    }

    /// <summary>
    /// Calls the action after that many seconds; returns the id that cancels it.
    /// </summary>
    public static int BySeconds(float seconds, Action action)
    {
        int id = s_NextId++;
        s_Calls[id] = Instance.StartCoroutine(CallAfterSeconds(id, seconds, action));
        return id;
    }

    public static void CancelWithID(int id)
    {
        if (s_Calls.TryGetValue(id, out Coroutine call))
        {
            s_Calls.Remove(id);
            Instance.StopCoroutine(call);
        }
    }

    #endregion

    #region Private methods

    private static IEnumerator CallAfterSeconds(int id, float seconds, Action action)
    {
        yield return new WaitForSeconds(seconds);
        s_Calls.Remove(id);
        action();
    }

    private static IEnumerator CallNextFrame(Action action)
    {
        yield return null;
        action();
    }

    #endregion
}
