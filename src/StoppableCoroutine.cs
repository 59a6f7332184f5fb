using System.Collections;
using UnityEngine;

/// <summary>
/// A coroutine started on its owner at once, which can be stopped before it ends.
/// </summary>
public class StoppableCoroutine
{
    #region Fields

    private readonly MonoBehaviour m_Owner;
    private readonly Coroutine m_Coroutine;

    #endregion

    #region Constructors

    public StoppableCoroutine(MonoBehaviour owner, IEnumerator routine)
    {
        m_Owner = owner;
        m_Coroutine = owner.StartCoroutine(routine);
    }

    #endregion

    #region Public methods

    public void Stop()
    {
        m_Owner.StopCoroutine(m_Coroutine);
    }

    #endregion
}
