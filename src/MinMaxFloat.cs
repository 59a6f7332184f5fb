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

    #region Constructors

    public MinMaxFloat(float min, float max)
    {
        m_Min = min;
        m_Max = max;
    }

    #endregion

    #region Public methods

    /// <summary>
    /// A random value in the range.
    /// </summary>
    public float GetRandomValue()
    {
        return UnityEngine.Random.Range(m_Min, m_Max);
    }

    #endregion
}
