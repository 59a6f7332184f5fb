/*
 * Loads the clothing catalogue asset when the singleton initializes. It copies the catalogue's
 * clothing lists and colour tags into dictionaries keyed by category string, then precomputes an
 * ID array for each category. Category and ID lookups read those dictionaries, while Load and
 * SaveClothingData pass straight through to the loaded catalogue.
 */
using NorleRia.AdRewards;
using TelraTia;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace NorleRia.Dressup.Clothing
{
    public class CatalogueManager : Singleton<CatalogueManager>
    {
        private const string DEBUG_TAG                      = "CatalogueManager";
        private const string CATALOGUE_RESOURCE_PATH        = "ScriptableObjects/Dressup/Catalogue";

        /// <summary>
        /// Null when the resource is missing, in which case the dictionaries below stay empty.
        /// </summary>
        private Catalogue m_Catalogue;

        /// <summary>
        /// Keyed by category string and filled by PopulateDictionaries during Initialize.
        /// </summary>
        private Dictionary<string, List<ClothingData>> m_Clothing = new Dictionary<string, List<ClothingData>>();

        private Dictionary<string, ColourRampData> m_ColourTags = new Dictionary<string, ColourRampData>();
        public Dictionary<string, ColourRampData> ColourTagData { get { return m_ColourTags; } }

        /// <summary>
        /// Key = ClothingCategory.Value
        /// Value = string[] of all Clothing IDs in associated ClothingCategory.
        /// </summary>
        private Dictionary<string, string[]> m_ClothingIds  = new Dictionary<string, string[]>();

        protected override void Initialize()
        {
            base.Initialize();

            // Load our static catalogue.
            m_Catalogue = LoadImmediate();

            if (m_Catalogue != null)
            {
                // Populate our dictionary with the data from the scriptable object.
                m_Catalogue.PopulateDictionaries(ref m_Clothing, ref m_ColourTags);
            }

            // Prepare our dictionary with the string arrays of clothing ids grouped by the 
            // correct clothing category.
            m_ClothingIds.Clear();
            // One list is reused for every category. ToArray copies its contents, so clearing it
            // for the next category leaves the earlier arrays intact. For a category holding A and
            // B, the stored array is NONE, RANDOM, A, B.
            List<string> clothingIds = new List<string>();
            foreach (KeyValuePair<string, List<ClothingData>> kvPair in m_Clothing)
            {
                clothingIds.Clear();
                clothingIds.Add("NONE");
                clothingIds.Add("RANDOM");
                kvPair.Value.ForEach(x => clothingIds.Add(x.ID));
                m_ClothingIds.Add(kvPair.Key, clothingIds.ToArray());
            }
        }


        public static Catalogue LoadImmediate()
        {
            return Resources.Load<Catalogue>(CATALOGUE_RESOURCE_PATH);
        }

        public List<ClothingData> GetClothing(eClothingCategory category, bool filter = false)
        {
            if (m_Clothing.ContainsKey(category))
            {
                // The copy lets the optional ad-reward filter remove entries without touching the
                // cached list.
                var clothingList = new List<ClothingData>(m_Clothing[category]);
                if(filter)
                    Singleton<AdRewardManager>.Instance.Filter(clothingList);

                return clothingList;
            }
            else
            {
                TelraTia.Debug.LogWarning(DEBUG_TAG, "Category '" + category + "' is not in catalogue.");
            }

            // An unknown category yields an empty list rather than null, so callers can iterate
            // without checking.
            return new List<ClothingData>();
        }

        public ClothingData Load(string id, bool checkPreLoaded = true)
        {
            return m_Catalogue.LoadData(id, checkPreLoaded);
        }

        public void SaveClothingData(ClothingData data)
        {
            m_Catalogue.Save(data);
        }

        public ClothingData GetClothingData(eClothingCategory category, string clothingId)
        {
            ClothingData data = null;

            if (m_Clothing.ContainsKey(category))
            {
                // Linear scan in which the first matching ID wins; data stays null when nothing
                // matches.
                for (int i = 0; i < m_Clothing[category].Count; ++i)
                {
                    if (m_Clothing[category][i].ID == clothingId)
                    {
                        data = m_Clothing[category][i];
                        break;
                    }
                }
            }
            else
            {
                TelraTia.Debug.LogWarning(DEBUG_TAG, "Category '" + category + "' is not in catalogue.");
            }

            return data;
        }

        public ClothingData GetClothingData(string clothingId)
        {
            ClothingData data = null;

            // Categories are searched in dictionary order, and the first category containing the
            // ID decides the result.
            foreach (eClothingCategory category in m_Clothing.Keys)
            {
                data = GetClothingData(category, clothingId);

                if (data != null)
                    break;
            }

            return data;
        }

        public string[] GetClothingIds(eClothingCategory category)
        {
            if (m_ClothingIds.ContainsKey(category.Value))
            {
                return m_ClothingIds[category.Value];
            }
            else
            {
                // Any category without an entry gets a single NONE option. When the catalogue
                // failed to load, that is every category.
                return new string[] { "NONE" };
            }
        }
    }
}
