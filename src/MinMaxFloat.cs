using System;
using UnityEngine;

/// <summary>
/// A range of floats, from Min to Max.
/// </summary>
[Serializable]
public struct MinMaxFloat
{
    #region Fields

    [SerializeField]
    private float m_Min;

    [SerializeField]
    private float m_Max;

    #endregion

    #region Properties

    public float Min
    {
        get { return m_Min; }
    }

    public float Max
    {
        get { return m_Max; }
    }

    #endregion
}
