namespace NorleRia.Dressup.Clothing
{
    using System.Collections;
    using System.Collections.Generic;
    using NorleRia.Dressup.Tags;
    using UnityEngine;

    /// <summary>
    /// A clothing item: its category, the blueprint sprites it is made of, its colour ramp, fabric,
    /// stickers and tags.
    /// </summary>
    [System.Serializable]
    public class ClothingData : ItemData
    {
        /// <summary>
        /// The values of one tag category, kept as a list entry because Unity does not serialize
        /// Dictionary fields.
        /// </summary>
        [System.Serializable]
        public struct sTagList
        {
            [TypeSafeEnum(typeof(eTagCategory))]
            public string Category;
            public List<string> Values;
        }

        /// <summary>
        /// The tag lists looked up and added by category, over the serialized list.
        /// </summary>
        public class TagTable
        {
            private readonly List<sTagList> m_Tags;

            public TagTable(List<sTagList> tags)
            {
                m_Tags = tags;
            }

            public List<string> this[string category]
            {
                get { return m_Tags.Find(x => x.Category == category).Values; }
            }

            public bool ContainsKey(string category)
            {
                return m_Tags.Exists(x => x.Category == category);
            }

            public void Add(string category, List<string> values)
            {
                m_Tags.Add(new sTagList() { Category = category, Values = values });
            }
        }

        private const string TYPE_KEY = "TYPE_KEY";
        private const string COLOR_KEY = "COLOR_KEY";
        private const string FABRIC_KEY = "FABRIC_KEY";
        private const string BLUEPRINT_KEY = "BLUEPRINT_KEY";
        private const string DECORATION_KEY = "DECORATION_KEY";
        private const string TAGS_KEY = "TAGS_KEY";

        [SerializeField, TypeSafeEnum(typeof(eClothingCategory))]
        protected string m_ClothingType;
        [SerializeField]
        protected ColourRampData m_ColourRamp;
        [SerializeField]
        protected FabricData m_Fabric;
        [SerializeField]
        protected List<AtlasSpriteData> m_BlueprintPieces;
        [SerializeField]
        protected List<DecorationAndStickerData> m_Decoration;
        [SerializeField]
        protected List<sTagList> m_Tags;

        public eClothingCategory ClothingType
        {
            get { return m_ClothingType; }
            set { m_ClothingType = value; }
        }

        public ColourRampData ColorRamp
        {
            get { return m_ColourRamp; }
            set { m_ColourRamp = value; }
        }

        public FabricData Fabric
        {
            get { return m_Fabric; }
            set { m_Fabric = value; }
        }

        public List<AtlasSpriteData> BlueprintPieces
        {
            get { return m_BlueprintPieces; }
        }

        public List<DecorationAndStickerData> Decoration
        {
            get { return m_Decoration; }
        }

        /// <summary>
        /// The item's tags by category; a value list read here is the one the item holds.
        /// </summary>
        public TagTable Tags
        {
            get { return new TagTable(m_Tags); }
        }

        /// <summary>
        /// True when the IS_TRANSPARENT tag reads "True": the skin under the item stays shown.
        /// </summary>
        public bool IsTransparent
        {
            get
            {
                var values = GetTags(eTagCategory.IS_TRANSPARENT);
                return values.Count > 0 && bool.TrueString.Equals(values[0], System.StringComparison.OrdinalIgnoreCase);
            }
        }

        /// <summary>
        /// The item's subtypes, e.g. STOCKINGS for socks; empty when it has none.
        /// </summary>
        public List<string> GetSubtypes()
        {
            return GetTags(eTagCategory.SUBTYPE);
        }

        /// <summary>
        /// The item's invariant hashtags, e.g. CASUAL; empty when it has none.
        /// </summary>
        public List<string> Hashtags
        {
            get { return GetTags(eTagCategory.HASHTAG); }
        }

        /// <summary>
        /// The first subtype, or an empty string.
        /// </summary>
        public string GetMainSubtype()
        {
            var subtypes = GetSubtypes();
            return subtypes.Count > 0 ? subtypes[0] : string.Empty;
        }

        protected override void InitData()
        {
            base.InitData();
            m_ClothingType = eClothingCategory.NONE;
            m_ColourRamp = new ColourRampData();
            m_Fabric = new FabricData();
            m_BlueprintPieces = new List<AtlasSpriteData>();
            m_Decoration = new List<DecorationAndStickerData>();
            m_Tags = new List<sTagList>();
        }

        public override Hashtable Serialize()
        {
            var dataHashtable = base.Serialize();
            var tags = new Hashtable();
            m_Tags.ForEach(x => tags[x.Category] = new ArrayList(x.Values));

            dataHashtable.Add(Catalogue.VERSION_KEY, Catalogue.SERIALIZATION_VERSION);
            dataHashtable.Add(TYPE_KEY, m_ClothingType);
            dataHashtable.Add(COLOR_KEY, m_ColourRamp.Serialize());
            dataHashtable.Add(FABRIC_KEY, m_Fabric.Serialize());
            dataHashtable.Add(BLUEPRINT_KEY, new ArrayList(m_BlueprintPieces.ConvertAll(x => x.Serialize())));
            dataHashtable.Add(DECORATION_KEY, new ArrayList(m_Decoration.ConvertAll(x => x.Serialize())));
            dataHashtable.Add(TAGS_KEY, tags);

            return dataHashtable;
        }

        public override void Deserialize(Hashtable serializedObject, int serializationVersion)
        {
            base.Deserialize(serializedObject, serializationVersion);
            if (serializedObject.ContainsKey(TYPE_KEY))
            {
                m_ClothingType = serializedObject[TYPE_KEY].ToString();
            }
            if (serializedObject[COLOR_KEY] is Hashtable)
            {
                m_ColourRamp.Deserialize((Hashtable)serializedObject[COLOR_KEY], serializationVersion);
            }
            if (serializedObject[FABRIC_KEY] is Hashtable)
            {
                m_Fabric.Deserialize((Hashtable)serializedObject[FABRIC_KEY], serializationVersion);
            }
            foreach (Hashtable piece in (serializedObject[BLUEPRINT_KEY] as ArrayList) ?? new ArrayList())
            {
                m_BlueprintPieces.Add(new AtlasSpriteData(piece, serializationVersion));
            }
            foreach (Hashtable decoration in (serializedObject[DECORATION_KEY] as ArrayList) ?? new ArrayList())
            {
                m_Decoration.Add(new DecorationAndStickerData(decoration, serializationVersion));
            }
            foreach (DictionaryEntry tag in (serializedObject[TAGS_KEY] as Hashtable) ?? new Hashtable())
            {
                m_Tags.Add(new sTagList() { Category = tag.Key.ToString(), Values = new List<string>(System.Array.ConvertAll(((ArrayList)tag.Value).ToArray(), x => x.ToString())) });
            }
        }

        /// <summary>
        /// The values of one tag category; empty when the item has none.
        /// </summary>
        private List<string> GetTags(eTagCategory category)
        {
            var tags = m_Tags.Find(x => x.Category == category.Value);
            return tags.Values ?? new List<string>();
        }

        public ClothingData(Hashtable serializedObject)
            : base(serializedObject, GetSerializationVersion(serializedObject))
        {

        }

        public ClothingData()
        {

        }
    }
}
