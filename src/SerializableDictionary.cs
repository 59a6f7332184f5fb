using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A dictionary that Unity can serialize: its pairs are kept in two lists when it is serialized
/// and read back from them after.
/// </summary>
[Serializable]
public class SerializableDictionary<TKey, TValue> : Dictionary<TKey, TValue>, ISerializationCallbackReceiver
{
    #region Fields

    [SerializeField]
    private List<TKey> m_Keys = new List<TKey>();

    [SerializeField]
    private List<TValue> m_Values = new List<TValue>();

    #endregion

    #region ISerializationCallbackReceiver

    public void OnBeforeSerialize()
    {
        m_Keys = new List<TKey>(Keys);
        m_Values = new List<TValue>(Values);
    }

    public void OnAfterDeserialize()
    {
        Clear();
        for (int i = 0; i < m_Keys.Count && i < m_Values.Count; i++)
        {
            this[m_Keys[i]] = m_Values[i];
        }
    }

    #endregion
}
