namespace NorleRia.Dressup.Clothing
{
    using System.Collections;
    using UnityEngine;

    /// <summary>
    /// One sprite of a clothing blueprint: its sprite ID, the atlas that holds it, and its
    /// transform.
    /// </summary>
    [System.Serializable]
    public class AtlasSpriteData : AddonData
    {
        private const string ATLAS_KEY = "ATLAS_KEY";

        [SerializeField]
        protected string m_AlriLixAtlas;

        public string AtlasName
        {
            get { return m_AlriLixAtlas; }
        }

        public override Hashtable Serialize()
        {
            var dataHashtable = base.Serialize();
            dataHashtable.Add(ATLAS_KEY, m_AlriLixAtlas);
            return dataHashtable;
        }

        public override void Deserialize(Hashtable serializedObject, int serializationVersion)
        {
            base.Deserialize(serializedObject, serializationVersion);
            if (serializedObject.ContainsKey(ATLAS_KEY) && serializedObject[ATLAS_KEY] != null)
            {
                m_AlriLixAtlas = serializedObject[ATLAS_KEY].ToString();
            }
        }

        public AtlasSpriteData(Hashtable serializedObject, int serializationVersion)
            : base(serializedObject, serializationVersion)
        {

        }

        /// <summary>
        /// A piece showing that sprite, from the atlas the catalogue's items take it from.
        /// </summary>
        public AtlasSpriteData(string spriteId)
        {
            m_ID = spriteId;
            m_AlriLixAtlas = ClothingMap.GetAtlas(spriteId);
        }

        public AtlasSpriteData()
        {

        }
    }
}
