using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Calls an action later, from a component that lives across scenes.
/// </summary>
public class DelayCall : SingletonComponent<DelayCall>
{
    #region Fields

    private static int s_NextId;

    private readonly Dictionary<int, Coroutine> m_DelayedCalls = new Dictionary<int, Coroutine>();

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
    /// Calls the action once that many seconds have passed; returns the id that cancels it.
    /// </summary>
    public static int BySeconds(float seconds, Action action)
    {
        int id = s_NextId++;
        Instance.m_DelayedCalls[id] = Instance.StartCoroutine(CallAfter(id, seconds, action));
        return id;
    }

    /// <summary>
    /// Cancels the pending call of that id; a call already made or cancelled is ignored.
    /// </summary>
    public static void CancelWithID(int id)
    {
        if (Instance.m_DelayedCalls.TryGetValue(id, out Coroutine coroutine))
        {
            Instance.StopCoroutine(coroutine);
            Instance.m_DelayedCalls.Remove(id);
        }
    }

    #endregion

    #region Private methods

    private static IEnumerator CallNextFrame(Action action)
    {
        yield return null;
        action();
    }

    private static IEnumerator CallAfter(int id, float seconds, Action action)
    {
        yield return new WaitForSeconds(seconds);
        Instance.m_DelayedCalls.Remove(id);
        action();
    }

    #endregion
}
