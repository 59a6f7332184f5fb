/*
 * Extends an atlas sprite's saved data with the name of the clothing anchor it sits on. Serialize
 * adds the anchor to the base table, and Deserialize reads the base fields first, then the anchor.
 */
namespace NorleRia.Dressup.Clothing
{
    using System.Collections;
    using UnityEngine;

    /// <summary>
    /// A sticker put on a clothing item: its sprite, and the name of the clothing anchor it sits
    /// on.
    /// </summary>
    [System.Serializable]
    public class DecorationAndStickerData : AtlasSpriteData
    {
        private const string ANCHOR_KEY = "ANCHOR_KEY";

        [SerializeField]
        protected string m_AnchorName;

        public string AnchorName
        {
            get { return m_AnchorName; }
            set { m_AnchorName = value; }
        }

        public override Hashtable Serialize()
        {
            var dataHashtable = base.Serialize();
            // Hashtable.Add throws if the base table already holds ANCHOR_KEY, so that key must
            // stay unused by the base.
            dataHashtable.Add(ANCHOR_KEY, m_AnchorName);
            return dataHashtable;
        }

        public override void Deserialize(Hashtable serializedObject, int serializationVersion)
        {
            base.Deserialize(serializedObject, serializationVersion);
            // An absent or null anchor leaves m_AnchorName unchanged, and the null check also
            // keeps ToString from throwing.
            if (serializedObject.ContainsKey(ANCHOR_KEY) && serializedObject[ANCHOR_KEY] != null)
            {
                m_AnchorName = serializedObject[ANCHOR_KEY].ToString();
            }
        }

        public DecorationAndStickerData(Hashtable serializedObject, int serializationVersion)
            : base(serializedObject, serializationVersion)
        {

        }

        public DecorationAndStickerData()
        {

        }
    }
}
