namespace NorleRia.Dressup.Clothing
{
    using System.Collections;
    using UnityEngine;

    /// <summary>
    /// The base of every saved item: its ID, saved in a Hashtable and read back from one.
    /// </summary>
    [System.Serializable]
    public class ItemData
    {
        private const string ID_KEY = "ID_KEY";

        [SerializeField]
        protected string m_ID;

        public string ID
        {
            get { return m_ID; }
            set { m_ID = value; }
        }

        /// <summary>
        /// Orders items by ID.
        /// </summary>
        public static int Compare(ItemData x, ItemData y)
        {
            return string.CompareOrdinal(x.ID, y.ID);
        }

        protected virtual void InitData()
        {
            m_ID = string.Empty;
        }

        public virtual Hashtable Serialize()
        {
            return new Hashtable() { { ID_KEY, m_ID } };
        }

        /// <summary>
        /// Reads the data at the serialization version the table names, or version 0.
        /// </summary>
        public void Deserialize(Hashtable serializedObject)
        {
            Deserialize(serializedObject, GetSerializationVersion(serializedObject));
        }

        /// <summary>
        /// The serialization version a table names, or 0.
        /// </summary>
        protected static int GetSerializationVersion(Hashtable serializedObject)
        {
            return serializedObject.ContainsKey(Catalogue.VERSION_KEY) ? System.Convert.ToInt32(serializedObject[Catalogue.VERSION_KEY]) : 0;
        }

        public virtual void Deserialize(Hashtable serializedObject, int serializationVersion)
        {
            if (serializedObject.ContainsKey(ID_KEY) && serializedObject[ID_KEY] != null)
            {
                m_ID = serializedObject[ID_KEY].ToString();
            }
        }

        public ItemData(Hashtable serializedObject, int serializationVersion)
        {
            InitData();
            Deserialize(serializedObject, serializationVersion);
        }

        public ItemData()
        {
            InitData();
        }
    }
}
