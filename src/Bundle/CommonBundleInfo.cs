/*
 * Maps item IDs to the name of the common bundle that holds them. The mapping is read from a JSON
 * object under the project's data path whose keys are bundle names and whose values are arrays of
 * item IDs. Load fills the table through Add, and the indexer, ContainsKey, Remove and Count give
 * it a dictionary-like interface over a plain list searched linearly. Each ID stays unique: adding
 * it again replaces its bundle name and logs a warning, while reading an unknown ID logs an error
 * and yields an empty string.
 */
using System.IO;
using JsonUtilities = TelraTia.JsonUtilities;
using System.Collections.Generic;
using System.Collections;

namespace Bundle
{
    public class CommonBundleInfo
    {
        /// <summary>
        /// IsInitialized is how lookups tell a real entry from the default struct that List.Find
        /// returns when no ItemID matches; only the constructor sets it true.
        /// </summary>
        public struct sItemBundle
        {
            public string ItemID;
            public string BundleName;
            public bool IsInitialized;

            public sItemBundle(string itemID, string bundleName)
            {
                ItemID = itemID;
                BundleName = bundleName;
                IsInitialized = true;
            }
        }

        public const string COMMON_BUNDLE_JSON_PATH = "Resources/Text/CommonBundles";
        public const string COMMON_BUNDLE_JSON_NAME = "CommonBundles.json";

        private List<sItemBundle> m_ItemBundles = new List<sItemBundle>();

        public void Load()
        {
            ParseAllBundleJsons();
        }

        public string this[string key]
        {
            get { return GetBundleNameForItemID(key); }
            // Assigning to an existing key goes through Add, so it replaces the name and logs the
            // duplicate warning.
            set { Add(key, value); }
        }

        public int Count
        {
            get { return m_ItemBundles.Count; }
        }

        public bool ContainsKey(string key)
        {
            foreach (sItemBundle itemBundle in m_ItemBundles)
            {
                if (itemBundle.ItemID == key)
                {
                    return true;
                }
            }
            return false;
        }

        public void Add(string itemID, string bundleName)
        {
            sItemBundle itemBundle = GetBundle(itemID);
            if (itemBundle.IsInitialized)
            {
                UnityEngine.Debug.LogWarning("Warning - " + itemID + "found in 2 bundles: " + itemBundle.BundleName + " and " + bundleName + ". Replacing with latter.");
                // itemBundle is a copy of the struct, so the change only takes effect once it is
                // written back at the matching index.
                itemBundle.BundleName = bundleName;
                m_ItemBundles[m_ItemBundles.FindIndex(existing => existing.ItemID == itemID)] = itemBundle;
            }
            else
            {
                m_ItemBundles.Add(new sItemBundle(itemID, bundleName));
            }
        }

        public void Remove(string itemID)
        {
            sItemBundle itemBundle = GetBundle(itemID);
            if (itemBundle.IsInitialized)
            {
                // Removal matches by struct value equality; because Add keeps ItemIDs unique, this
                // removes just that entry.
                m_ItemBundles.Remove(itemBundle);
            }
        }

        public void Clear()
        {
            m_ItemBundles.Clear();
        }

        private sItemBundle GetBundle(string itemID)
        {
            return m_ItemBundles.Find(itemBundle => itemBundle.ItemID == itemID);
        }

        private string GetBundleNameForItemID(string itemID)
        {
            sItemBundle itemBundle = GetBundle(itemID);

            if (itemBundle.IsInitialized)
            {
                return itemBundle.BundleName;
            }

            UnityEngine.Debug.LogError("No common bundle found for " + itemID);

            return string.Empty;
        }

        private void ParseAllBundleJsons()
        {
            string jsonPath = Path.Combine(UnityEngine.Application.dataPath, COMMON_BUNDLE_JSON_PATH);
            // With no directory the table is left as it was; Load doesn't clear it, so a second
            // call re-adds every entry and logs each one as a duplicate.
            if (!Directory.Exists(jsonPath))
            {
                return;
            }
            string json = File.ReadAllText(Path.Combine(jsonPath, COMMON_BUNDLE_JSON_NAME));
            Hashtable hashTable = JsonUtilities.LandanoJson.jsonDecode(json) as Hashtable;

            // Hashtable enumeration order isn't defined, so when an ID is listed under two bundles
            // the file's order doesn't decide which name survives. Values that aren't arrays are
            // skipped.
            foreach (object bundleName in hashTable.Keys)
            {
                if (hashTable[bundleName] is ArrayList)
                {
                    ArrayList items = hashTable[bundleName] as ArrayList;
                    foreach (object item in items)
                    {
                        Add(item.ToString(), bundleName.ToString());
                    }
                }
            }
        }
    }
}
