/*
 * Extends the addon transform data with a colour ramp and a lossy scale for a fabric. Serialize
 * builds on AddonData's table, nesting the ramp's own table under one key and the lossy scale as
 * text under another. Deserialize reads both back, filling the existing ramp object from the
 * nested table.
 */
namespace NorleRia.Dressup.Clothing
{
    using System.Collections;
    using UnityEngine;

    [System.Serializable]
    public class FabricData : AddonData
    {
        private const string COLOR_KEY = "COLOR_KEY";
        private const string LOSSY_SCALE_KEY = "LOSSY_SCALE_KEY";

        [SerializeField]
        protected ColourRampData m_ColourRamp;
        [SerializeField]
        protected Vector3 m_LossyScale;

        public ColourRampData ColorRamp
        {
            get { return m_ColourRamp; }
            set { m_ColourRamp = value; }
        }

        /// <summary>
        /// Read-only outside the class: it changes only through InitData and Deserialize.
        /// </summary>
        public Vector3 SpriteLossyScale
        {
            get { return m_LossyScale; }
        }

        protected override void InitData()
        {
            base.InitData();

            // Runs after base.InitData, so a new fabric has ID "None", a default ramp and unit
            // lossy scale.
            m_ID = "None";
            m_ColourRamp = new ColourRampData();
            m_LossyScale = Vector3.one;
        }

        public override Hashtable Serialize()
        {
            var dataHashtable = base.Serialize();
            if (dataHashtable == null)
            {
                dataHashtable = new Hashtable();
            }

            // Add the color data.
            dataHashtable.Add(COLOR_KEY, m_ColourRamp.Serialize());
            // Saved in full ("R"), unlike the "0.0000" used in AddonData, so that ParseVector3
            // reads back the same scale.
            dataHashtable.Add(LOSSY_SCALE_KEY, m_LossyScale.ToString("R"));

            return dataHashtable;
        }

        public override void Deserialize(Hashtable serializedObject, int serializationVersion)
        {
            base.Deserialize(serializedObject, serializationVersion);

            if (serializedObject.ContainsKey(COLOR_KEY) && serializedObject[COLOR_KEY] != null)
            {
                // Fills the ramp object already held in m_ColourRamp rather than creating one;
                // InitData makes that object.
                m_ColourRamp.Deserialize(serializedObject[COLOR_KEY] as Hashtable, serializationVersion);
            }

            if (serializedObject.ContainsKey(LOSSY_SCALE_KEY))
            {
                m_LossyScale = SaveUtilities.ParseVector3(serializedObject[LOSSY_SCALE_KEY].ToString());
            }
        }

        public FabricData(Hashtable serializedObject, int serializationVersion)
            : base(serializedObject, serializationVersion)
        {

        }

        public FabricData()
        {

        }
    }
}
