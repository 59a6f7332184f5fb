/*
 * Holds a rotation, scale and position for an item and round-trips them through a Hashtable on top
 * of what ItemData already stores. Serialize extends the base table with the three vectors as text
 * at four decimals. Deserialize reads each vector back only when its key is present, so a missing
 * key keeps the value set by InitData (no rotation, unit scale, origin).
 */
namespace NorleRia.Dressup.Clothing
{
    using System.Collections;
    using UnityEngine;

    [System.Serializable]
    public class AddonData : ItemData
    {
        /// <summary>
        /// These strings are the keys written into saved tables; a renamed key leaves older data
        /// unread, since Deserialize skips keys it does not find.
        /// </summary>
        private const string ROTATION_KEY = "ROTATION_KEY";
        private const string SCALE_KEY = "SCALE_KEY";
        private const string POSITION_KEY = "POSITON_KEY";

        [SerializeField]
        protected Vector3 m_Position;
        [SerializeField]
        protected Vector3 m_Scale;
        [SerializeField]
        protected Vector3 m_EulerAngles;

        public Vector3 EulerAngles
        {
            get { return m_EulerAngles; }
            set { m_EulerAngles = value; }
        }

        /// <summary>
        /// Virtual so a subclass can change how scale is read or stored; Serialize writes through
        /// this property, not the field.
        /// </summary>
        public virtual Vector3 Scale
        {
            get { return m_Scale; }
            set { m_Scale = value; }
        }

        public Vector3 Position
        {
            get { return m_Position; }
            set { m_Position = value; }
        }

        protected override void InitData()
        {
            base.InitData();
            m_EulerAngles = Vector3.zero;
            m_Scale = Vector3.one;
            m_Position= Vector3.zero;
        }

        public override Hashtable Serialize()
        {
            var dataHashtable = base.Serialize();
            if (dataHashtable == null)
            {
                dataHashtable = new Hashtable();
            }

            // Hashtable.Add throws if the key already exists, so the base table must not use these
            // key names. At four decimals a rotation z of 12.34567 is stored as 12.3457.
            dataHashtable.Add(ROTATION_KEY, EulerAngles.ToString("0.0000"));
            dataHashtable.Add(SCALE_KEY, Scale.ToString("0.0000"));
            dataHashtable.Add(POSITION_KEY, Position.ToString("0.0000"));

            return dataHashtable;
        }

        public override void Deserialize(Hashtable serializedObject, int serializationVersion)
        {
            base.Deserialize(serializedObject, serializationVersion);
            if (serializedObject.ContainsKey(ROTATION_KEY))
            {
                m_EulerAngles = SaveUtilities.ParseVector3(serializedObject[ROTATION_KEY].ToString());
            }

            if (serializedObject.ContainsKey(SCALE_KEY))
            {
                m_Scale = SaveUtilities.ParseVector3(serializedObject[SCALE_KEY].ToString());
            }

            if (serializedObject.ContainsKey(POSITION_KEY))
            {
                m_Position = SaveUtilities.ParseVector3(serializedObject[POSITION_KEY].ToString());
            }
        }

        public AddonData(Hashtable serializedObject, int serializationVersion)
            : base(serializedObject, serializationVersion)
        {

        }

        public AddonData()
        {

        }
    }
}
