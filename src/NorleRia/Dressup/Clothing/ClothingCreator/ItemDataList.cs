/*
 * Holds a list of JSON text assets and lazily turns them into items of type T, caching the result
 * until the assets change. Data and GetData both parse on first use; SetData or OnDataChanged
 * sorts the assets and drops the cache.
 */
namespace NorleRia.Dressup.Clothing.ClothingCreator
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using TelraTia.JsonUtilities;
    using UnityEngine;

    public class ItemDataList<T> : ScriptableObject where T : ItemData, new()
    {
        [SerializeField, ReadOnly]
        private List<TextAsset> m_RawData;
        private List<T> m_ParsedData = new List<T>();
        private bool m_IsParsed;

        public T[] Data
        {
            // Each read returns a new array, so callers can reorder or keep it without affecting
            // the cached list.
            get { ParseRawData(); return m_ParsedData != null ? m_ParsedData.ToArray() : null; }
        }

        public void SetData(List<TextAsset> data)
        {
            m_RawData = data;
            OnDataChanged();
        }

        public void OnDataChanged()
        {
            // Sorted by asset name, which sets the parsed order and so the dropdown order. The
            // items parsed before are dropped, so the next access parses the new data.
            m_RawData.Sort((x, y) => string.Compare(x.name, y.name));
            m_ParsedData.Clear();
            m_IsParsed = false;
        }

        public T GetData(string id)
        {
            // Parses only when the cache is empty; returns null when no item's ID matches.
            if (m_ParsedData == null || m_ParsedData.Count == 0)
            {
                ParseRawData();
            }

            return m_ParsedData.Find(x => x.ID.CompareTo(id) == 0);
        }

        private void ParseRawData()
        {
            // Check if the array is already parsed.
            if (m_IsParsed)
            {
                return;
            }

            m_ParsedData.Clear();
            for (int i = 0; i < m_RawData.Count; i++)
            {
                // Null assets and text that does not decode to a JSON object are skipped, so the
                // list can be shorter than m_RawData.
                if (m_RawData[i] != null)
                {
                    var jsonHashtable = LandanoJson.jsonDecode(m_RawData[i].text) as Hashtable;
                    if (jsonHashtable != null)
                    {
                        var tempData = (T)Activator.CreateInstance(typeof(T));
                        tempData.Deserialize(jsonHashtable);

                        m_ParsedData.Add(tempData);
                    }
                }
            }
            m_IsParsed = true;
        }
    }
}
