/*
 * Describes a colour ramp by display name and index, stored on top of ItemData in a Hashtable. New
 * instances start with name "None" and ID "Default". Serialize writes an empty name as "None", and
 * Deserialize keeps the current value for any key that is absent or null.
 */
namespace NorleRia.Dressup.Clothing
{
    using System.Collections;
    using UnityEngine;

    [System.Serializable]
    public class ColourRampData : ItemData
    {
        private const string RAMP_NAME_KEY = "RAMP_NAME_KEY";
        private const string RAMP_INDEX_KEY = "RAMP_INDEX_KEY";

        [SerializeField]
        protected string m_RampName;
        [SerializeField]
        protected int m_RampIndex;

        public string RampName
        {
            get { return m_RampName; }
        }

        public int RampIndex
        {
            set { m_RampIndex = value; }
            get { return m_RampIndex; }
        }

        protected override void InitData()
        {
            base.InitData();

            m_RampName = "None";
            // Set after base.InitData, so it overrides whatever ID the base assigns.
            m_ID = "Default";
        }

        public override Hashtable Serialize()
        {
            var dataHashtable = base.Serialize();
            if (dataHashtable == null)
            {
                dataHashtable = new Hashtable();
            }

            // The index is stored as text, e.g. 3 becomes "3", and read back with int.Parse.
            dataHashtable.Add(RAMP_NAME_KEY, string.IsNullOrEmpty(RampName) ? "None" : RampName);
            dataHashtable.Add(RAMP_INDEX_KEY, RampIndex.ToString());

            return dataHashtable;
        }

        public override void Deserialize(Hashtable serializedObject, int serializationVersion)
        {
            base.Deserialize(serializedObject, serializationVersion);

            if (serializedObject.ContainsKey(RAMP_NAME_KEY) && serializedObject[RAMP_NAME_KEY] != null)
            {
                m_RampName = serializedObject[RAMP_NAME_KEY].ToString();
            }

            if (serializedObject.ContainsKey(RAMP_INDEX_KEY) && serializedObject[RAMP_INDEX_KEY] != null)
            {
                // int.Parse throws a FormatException on text that is not an integer, so this key
                // must hold a whole number.
                m_RampIndex = int.Parse(serializedObject[RAMP_INDEX_KEY].ToString());
            }
        }

        public ColourRampData(Hashtable serializedObject, int serializationVersion)
            : base(serializedObject, serializationVersion)
        {

        }

        public ColourRampData()
        {

        }
    }
}
