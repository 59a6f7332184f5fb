using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;
using System;
using UnityEngine;
using Newtonsoft.Json;
using Swrve.ResourceManager;
using Newtonsoft.Json.Linq;

namespace TelraTia.JsonUtilities
{
    /// <summary>
    /// A utility container for JSON files
    /// </summary>
    public class JSONFile : ScriptableObject
    {
        // The key that houses the hash for this Json File
        public const string HASH_KEY = ":hash";

        // Debug Tag
        const string DEBUG_TAG = "JSONFile";

        #region File paths
        /// <summary>
        /// The resources folder we should retrieve files from
        /// </summary>
        const string RESOURCES_FILE_PATH = "Configs/";
        #endregion File paths

        // Some default json file key names
        const string PACK_DEFINITION_FILE_KEY = "PackDefinition";

        #region Regex
        /// <summary>
        /// These regexes are unanchored, so each matches the first occurrence anywhere in the
        /// string.
        /// </summary>
        static readonly Regex m_NumberRegex = new Regex(@"(\d+)"); // Matches the first number in the string
        static readonly Regex m_ArrayListEntryRegex = new Regex(@"ArrayList[\[](\d+)[\]]"); // Matches "ArrayList[X]" to denote "Entry X of an ArrayList.
        /// <summary>
        /// Matches the first "[digits]" anywhere in a key, e.g. "list[2]".
        /// </summary>
        static readonly Regex m_ArrayListSuffixRegex = new Regex(@"[\[](\d+)[\]]"); // Matches "[X]" with nothing after it to denote "Entry X of an ArrayList.
        #endregion Regex

        /// <summary>
        /// The path to the file in which the data comes from
        /// </summary>
        string m_DataFilePath = string.Empty;

        /// <summary>
        /// the key name of this file
        /// </summary>
        string m_FileKey = string.Empty;

        /// <summary>
        /// The values parsed from the json data
        /// </summary>
        Hashtable m_Values;

        /// <summary>
        /// Debug String we save of the json data prior to converting any incompatible json return characters into a useable character and also replacing all special html characters
        /// </summary>
        public string m_LastJsonDataBeforeParse;
        /// <summary>
        /// Debug String we save of the json data after converting any incompatible json return characters into a useable character and also replacing all special html characters
        /// </summary>
        public string m_LastJsonDataAfterParse;

        /// <summary>
        /// The values found after parsing the JSON File
        /// </summary>
        public Hashtable Values
        {
            // Never returns null: the first read with no parsed data stores and returns an empty
            // table. The Get*Value methods read the field directly and return their defaults until
            // then.
            get { return m_Values != null ? m_Values : (m_Values = new Hashtable()); }
            set { m_Values = value; }
        }

        /// <summary>
        /// The file key for this instance
        /// </summary>
        public string FileKey
        {
            get { return m_FileKey; }
            set { m_FileKey = value; }
        }

        /// <summary>
        /// Clear empties the same table any caller obtained through Values, not just this
        /// reference.
        /// </summary>
        protected virtual void OnDestroy()
        {
            if (m_Values != null)
            {
                m_Values.Clear();
                m_Values = null;
            }
        }

        /// <summary>
        /// The default path for a file with the given key in the resources folder
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public static string DefaultPathWithKey(string key, bool appendPlatform = true)
        {
            string platformAppenderString = string.Empty;

            // The suffix is always "_GooglePlay", plus "_" and the global identifier when one is
            // set. Key "CrossPromo" with identifier "Abc" tries
            // "Configs/CrossPromo_GooglePlay_Abc" first, then "Configs/CrossPromo". Returns null
            // when neither loads. Each check loads the asset through Resources.Load.
            platformAppenderString = "_GooglePlay";
            if (!string.IsNullOrEmpty(UniqueProjectIdentifier.GlobalIdentifier))
            {
                platformAppenderString += "_" + UniqueProjectIdentifier.GlobalIdentifier;
            }

            // Check first if the platform key works
            if (appendPlatform && CheckResourcesFileExists(Path.Combine(RESOURCES_FILE_PATH, key + platformAppenderString)))
            {
                // RESOURCES_FILE_PATH already ends in '/', so Path.Combine adds no second
                // separator.
                return Path.Combine(RESOURCES_FILE_PATH, key + platformAppenderString);
            }
            // Check second if the regular path works
            if (CheckResourcesFileExists(Path.Combine(RESOURCES_FILE_PATH, key)))
            {
                return Path.Combine(RESOURCES_FILE_PATH, key);
            }
            return null;
        }




        /// <summary>
        /// Initialize the JSON file with the file path
        /// </summary>
        /// <param name="filePath"></param>
        public void Initialize(string filePath)
        {
            // A null or empty path does nothing and leaves existing values in place.
            if (!string.IsNullOrEmpty(filePath))
            {
                // Save of the file path
                m_DataFilePath = filePath;

                // Grab out the filename to save the filename off..
                string fileName = Path.GetFileNameWithoutExtension(filePath);

                // If we have multiple _'s in our filename, then we solely take the portion before the first _
                // This is typically used for downloaded json files tied to server versions to grabbed
                // the proper one based on the server version we are using
                string[] fileNameWithVersion = fileName.Split(new char[] { '_' });
                // Split always yields at least one element, so the key is always set.
                // "Configs/CrossPromo_GooglePlay" gives "CrossPromo", which drops the platform
                // suffix. A key name that itself contains '_' is cut at the first one.
                if (fileNameWithVersion.Length > 0)
                {
                    m_FileKey = fileNameWithVersion[0];
                }


                // Paths under "Configs/" load through Resources. Any other path is read from disk.
                if (filePath.StartsWith(RESOURCES_FILE_PATH))
                {
                    ParseDataFromResources();
                }
                else
                {
                    ParseDataFromFile();
                }
            }
        }

        public void ParseFromString(string jsonString)
        {
            // Empty input keeps the current values.
            if (!string.IsNullOrEmpty(jsonString))
            {
                ParseData(jsonString);
            }
        }

        /// <summary>
        /// Get a String value from the Hashtable. If the key does not exist or the Hashtable is null the default value will be returned.
        /// </summary>
        /// <param name="key"></param>
        /// <param name="defaultValue"></param>
        /// <returns></returns>
        public string GetStringValue(string key, string defaultValue = "")
        {
            string value = defaultValue;
            if (m_Values != null && m_Values.ContainsKey(key))
            {
                // Each getter unboxes to the exact stored type. A value of another type under the
                // key throws InvalidCastException.
                value = (string)m_Values[key];
            }
            return value;
        }
        /// <summary>
        /// Get an Int value from the Hashtable. If the key does not exist or the Hashtable is null the default value will be returned.
        /// </summary>
        /// <param name="key"></param>
        /// <param name="defaultValue"></param>
        /// <returns></returns>
        public int GetIntValue(string key, int defaultValue = 0)
        {
            int value = defaultValue;
            if (m_Values != null && m_Values.ContainsKey(key))
            {
                // Expects the number stored as a double and truncates toward zero, so 2.9 gives 2.
                value = (int)((double)m_Values[key]);
            }
            return value;
        }
        /// <summary>
        /// Get a Float value from the Hashtable. If the key does not exist or the Hashtable is null the default value will be returned.
        /// </summary>
        /// <param name="key"></param>
        /// <param name="defaultValue"></param>
        /// <returns></returns>
		public float GetFloatValue(string key, float defaultValue = 0f)
        {
            float value = defaultValue;
            if (m_Values != null && m_Values != null && m_Values.ContainsKey(key))
            {
                // Narrowed from double, so very precise values lose digits.
                value = (float)((double)m_Values[key]);
            }
            return value;
        }

        /// <summary>
        /// Get a bool value from the Hashtable. If the key does not exist or the Hashtable is null the default value will be returned.
        /// </summary>
        /// <param name="key"></param>
        /// <param name="defaultValue"></param>
        /// <returns></returns>
        public bool GetBoolValue(string key, bool defaultValue = false)
        {
            bool value = defaultValue;
            if (m_Values != null && m_Values.ContainsKey(key))
            {
                value = (bool)m_Values[key];
            }
            return value;
        }

        /// <summary>
        /// Get a Object value from the Hashtable. If the key does not exist or the Hashtable is null the default value will be returned.
        /// </summary>
        /// <param name="key"></param>
        /// <param name="defaultValue"></param>
        /// <returns></returns>
        public object GetObjectValue(string key, object defaultValue = null)
        {
            object value = defaultValue;
            if (m_Values != null && m_Values.ContainsKey(key))
            {
                value = m_Values[key];
            }
            return value;
        }
        /// <summary>
        /// Get a double value with the given key from the Hashtable. If the key does not exist or the Hashtable is null the default value will be returned.
        /// </summary>
        /// <param name="key"></param>
        /// <param name="defaultValue"></param>
        /// <returns></returns>
        public double GetDoubleValue(string key, double defaultValue = 0.0)
        {
            double value = defaultValue;
            if (m_Values != null && m_Values.ContainsKey(key))
            {
                value = (double)m_Values[key];
            }
            return value;
        }

        /// <summary>
        /// Get all the available keys
        /// </summary>
        /// <returns></returns>
        public List<string> GetAllKeys()
        {
            List<string> keys = new List<string>();
            if (m_Values != null)
            {
                foreach (string key in m_Values.Keys)
                {
                    keys.Add(key);
                }
            }
            return keys;
        }

        /// <summary>
        /// Returns whether or not the JSON file contains a key or not, return false if the hashtable is null
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public bool ContainsKey(string key)
        {
            bool value = false;
            if (m_Values != null)
            {
                value = m_Values.ContainsKey(key);
            }
            return value;
        }

        /// <summary>
        /// Returns a string of all the data, return an empty string if the hashtable is null
        /// </summary>
        /// <param name="sortKeysAlphabetically"></param>
        /// <returns></returns>
        public string ToJson(bool sortKeysAlphabetically = false)
        {
            string value = string.Empty;
            if (m_Values != null)
            {
                value = m_Values.toJson(sortKeysAlphabetically);
            }
            return value;
        }

        /// <summary>
        /// Empty when there is no hash. UpdateFromSwrve appends ".SWRVE" to it after a remote
        /// override.
        /// </summary>
        public string GetHash() { return GetStringValue(HASH_KEY, string.Empty); }

        /// <summary>
        /// A copy of this file, with its own copy of the values.
        /// </summary>
        public JSONFile Clone()
        {
            JSONFile clone = CreateInstance<JSONFile>();
            clone.m_DataFilePath = m_DataFilePath;
            clone.m_FileKey = m_FileKey;
            clone.m_Values = m_Values != null ? LandanoJsonExtensions.hashtableFromJson(ToJson()) : null;
            return clone;
        }

        /// <summary>
        /// Gets the string value of the data within this JSON File combined with the values from Swrve.
        /// </summary>
        /// <param name="resourceVersion"></param>
        /// <returns></returns>
        public string JSONDataFromSwrve(string resourceVersion = null)
        {
            // Output Value
            string jsonString = string.Empty;

            // Set the json string with the swrve json resource
            SwrveSDK sdk = SwrveComponent.Instance.SDK;
            // Builds a merged copy without touching m_Values. When no resource is found, the plain
            // file JSON is returned instead.
            if (sdk != null && sdk.Initialised)
            {
                SwrveResourceManager manager = sdk.ResourceManager;
                if (manager != null)
                {
                    // Grab the resource
                    string resourceKey = m_FileKey;
                    if (!string.IsNullOrEmpty(resourceVersion))
                    {
                        resourceKey += "_" + resourceVersion;
                    }
                    SwrveResource resource = manager.GetResource(resourceKey);

                    if (resource != null)
                    {
                        // Get the string value of the JSONFile
                        string serializedJson = this.ToJson();

                        // Create a JObject of this value
                        JObject combinedSwrveValuesJObject = JObject.Parse(serializedJson);

                        // Flatten out the JObject
                        Dictionary<string, object> flattenedValues = JsonConvert.FlattenJson(serializedJson);

                        // Grab all the keys
                        List<string> keysToBeCombined = new List<string>(flattenedValues.Keys);
                        // Only keys already in the file take remote values. Attributes with no
                        // matching key are ignored.
                        foreach (string keyToBeCombined in keysToBeCombined)
                        {
                            // If the swrve attributes have the same key...
                            if (resource.Attributes.ContainsKey(keyToBeCombined))
                            {
                                // Grab out the value and make sure it isn't null
                                string swrveValue = resource.Attributes[keyToBeCombined];
                                if (swrveValue != null)
                                {
                                    // A JSON null leaf has no value to take a type from, so it
                                    // keeps null.
                                    JValue jValue = combinedSwrveValuesJObject.SelectToken(keyToBeCombined) as JValue;
                                    if (jValue != null)
                                    {
                                        object value = jValue.Value;
                                        // Convert.ChangeType turns the attribute string into the
                                        // leaf's current type, e.g. "7" onto an integer leaf (held
                                        // as long) becomes 7L. A string that does not convert
                                        // leaves the leaf's value.
                                        if (value != null)
                                        {
                                            // Convert the value to the type in the resource json
                                            try
                                            {
                                                flattenedValues[keyToBeCombined] = Convert.ChangeType(resource.Attributes[keyToBeCombined], value.GetType(), CultureInfo.InvariantCulture);
                                            }
                                            catch (SystemException) { }
                                        }
                                    }
                                }
                            }
                        }

                        // Re-Piece together the json file
                        foreach (string key in flattenedValues.Keys)
                        {
                            // Every flattened entry is written back, whether it changed or not.
                            JToken token = new JValue(flattenedValues[key]);
                            combinedSwrveValuesJObject.SelectToken(key).Replace(token);
                        }

                        // Convert it to a string
                        jsonString = combinedSwrveValuesJObject.ToString();
                    }
                    else
                    {
                        LogWarningFormat("Swrve '{0}' resource does not exist", resourceKey);
                    }


                }
            }

            // If we didn't fill the json string value then just use our basic JSON file
            if (string.IsNullOrEmpty(jsonString))
            {
                // Grab the string value
                jsonString = this.ToJson();
            }


            return jsonString;
        }

        public void UpdateFromSwrve(string resourceVersion = null)
        {
            // Files whose key contains "PackDefinition" never take remote values. Nothing is
            // applied when no Swrve component exists.
            if (SwrveComponent.IsInstanceNull || m_FileKey.Contains(PACK_DEFINITION_FILE_KEY))
            {
                return;
            }

            SwrveSDK sdk = SwrveComponent.Instance.SDK;
            if (sdk != null && sdk.Initialised)
            {
                SwrveResourceManager manager = sdk.ResourceManager;
                if (manager != null)
                {
                    // Grab the resource
                    string resourceKey = m_FileKey;
                    if (!string.IsNullOrEmpty(resourceVersion))
                    {
                        resourceKey += "_" + resourceVersion;
                    }
                    SwrveResource resource = manager.GetResource(resourceKey);
                    if (resource != null)
                    {
                        // Start off a flag of whether or not we've updated anything in the json values
                        bool needToUpdateHashkey = false;

                        // Grab out all the keys of the attributes
                        foreach (KeyValuePair<string, string> attribute in resource.Attributes)
                        {
                            // Ignore certain values
                            if (!attribute.Key.Equals("uid") && !attribute.Key.Equals("name") && !attribute.Key.Equals("item_class"))
                            {
                                // Set for any other attribute, even when its path is missing and
                                // nothing gets written.
                                needToUpdateHashkey = true;
                                // Attribute names are dot-separated paths into the values, e.g.
                                // "AppDetails.Game.StoreKey". A null table makes this a no-op.
                                SetNestedValue(attribute.Key, m_Values, attribute.Value);
                            }
                        }

                        // We did update values
                        // Check to see if there is a hashkey... if so then append on a value to the file name to indicate it came from swrve
                        if (needToUpdateHashkey && m_Values != null && m_Values.ContainsKey(JSONFile.HASH_KEY))
                        {
                            // Modify the hash value of the Json file
                            string currentHashValue = m_Values[JSONFile.HASH_KEY] as string;
                            if (!string.IsNullOrEmpty(currentHashValue))
                            {
                                // Appended on every successful call, so two calls give
                                // "<hash>.SWRVE.SWRVE". Only a present, non-empty hash is changed.
                                m_Values[JSONFile.HASH_KEY] = currentHashValue + ".SWRVE";
                            }
                        }
                    }
                    else
                    {
                        LogWarningFormat("Swrve '{0}' resource does not exist", resourceKey);
                    }

                }
            }

        }




        ///////////////////////////////////////////////////////////////////////////////////////////////////////
        // Private Functions                                                                                 //
        ///////////////////////////////////////////////////////////////////////////////////////////////////////

        #region Data Parsing
        /// <summary>
        /// Parse data from resources folder
        /// </summary>
        void ParseDataFromResources()
        {
            // Resources paths carry no file extension.
            TextAsset dataAsset = Resources.Load(m_DataFilePath) as TextAsset;
            if (dataAsset != null)
            {
                ParseData(dataAsset.text);
            }
            else
            {
                Log("Could Load json Data File From Resources: " + m_DataFilePath);
            }
        }
        /// <summary>
        /// Preloads the data from a file path
        /// </summary>
        void ParseDataFromFile()
        {
            if (File.Exists(m_DataFilePath))
            {
                //Load All the json bytes
                String jsonData = File.ReadAllText(m_DataFilePath);
                ParseData(jsonData);
            }
            else
            {
                UnityEngine.Debug.Log("Could not Load json Data File: " + m_DataFilePath);
            }
        }
        /// <summary>
        /// Parses the data from a json string
        /// </summary>
        /// <param name="data"></param>
        void ParseData(String jsonData)
        {
            // Kept public so the raw and decoded text can be inspected after a parse.
            m_LastJsonDataBeforeParse = jsonData;

            //Convert the bytes to a String and parse it as a json string
            if (!string.IsNullOrEmpty(jsonData))
            {
                jsonData = DecodeChars(jsonData);
            }

            m_LastJsonDataAfterParse = jsonData;

            //Actually parse it into a dictionary
            m_Values = LandanoJsonExtensions.hashtableFromJson(jsonData);

            // After any parse m_Values is non-null, even when the parser returns null.
            if (m_Values == null)
                m_Values = new Hashtable();
        }
        #endregion Data Parsing

        // We sometimes get json files returned with invalid characters so we remove those and fix those
        string DecodeChars(string source)
        {
            source = DecodeHtmlChars(source, false);
            source = DecodeHtmlChars(source, true);
            return source;
        }

        /// <summary>
        /// Remote html decoding because json can't parse these invalid characters
        /// </summary>
        /// <param name="source"></param>
        /// <param name="hexadecimal"></param>
        /// <returns></returns>
        string DecodeHtmlChars(string source, bool hexadecimal)
        {
            // Splits on the entity opener and rebuilds each piece from its number. "A&#66;C"
            // splits into "A" and "66;C"; 66 becomes 'B', giving "ABC". A piece without a ';' or
            // whose number fails to convert is kept with its opener, so the decimal pass leaves
            // "&#x41;" to the hexadecimal one.
            string opener = hexadecimal ? "&#x" : "&#";
            string[] sourceSplit = source.Split(new string[] { opener }, StringSplitOptions.None);
            if (sourceSplit.Length > 1)
            {
                for (int i = 1; i < sourceSplit.Length; i++)
                {
                    int delimiter = sourceSplit[i].IndexOf(';');
                    try
                    {
                        var substring = sourceSplit[i].Substring(0, delimiter);
                        int value = Convert.ToInt32(substring, hexadecimal ? 16 : 10);
                        sourceSplit[i] = (char)value + sourceSplit[i].Substring(delimiter + 1);
                    }
                    catch
                    {
                        sourceSplit[i] = opener + sourceSplit[i];
                    }
                }

                return string.Join(string.Empty, sourceSplit);
            }
            else
            {
                return source;
            }
        }

        /// <summary>
        /// A wrapper around Resources.Load to check if a file exists at the given path in the resources folder.
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        static bool CheckResourcesFileExists(string path)
        {
            // Loads the asset in order to test for it.
            return Resources.Load(path) != null;
        }

        /// <summary>
        /// Sets the value in the dictionary at the given key path using '.' as the deliniator.
        /// 
        /// For example, if the value at the key path "something[0].entry[1].sick" was 
        /// requested, the "something" key would be retrieved from the hashtable. Then
        /// a search through each ArrayList would be performed until index of zero was
        /// found. Then another search to find index 1 in that child ArrayList or 
        /// Hashtable would commence, and finally the "sick" field would be written to.
        /// 
        /// If any key is missing from the path, the value will not get written since
        /// this should be considered an error.
        /// </summary>
        /// <param name="keyPath"></param>
        /// <param name="dictionary"></param>
        /// <returns></returns>
        static void SetNestedValue(string keyPath, IDictionary dictionary, object value)
        {
            if (!string.IsNullOrEmpty(keyPath))
            {
                // "AppDetails.Game.StoreKey" becomes a queue of "AppDetails", "Game" and
                // "StoreKey", consumed one per level.
                string[] keys = keyPath.Split(new char[] { '.' });
                Queue keyQueue = new Queue(keys);

                SetNestedValue(keyQueue, dictionary, value);
            }
        }
        /// <summary>
        /// See 'SetNestedValue(string keyPath, IDictionary dictionary)' for details.
        /// </summary>
        /// <param name="keyQueue"></param>
        /// <param name="dictionary"></param>
        /// <returns></returns>
        static void SetNestedValue(Queue keyQueue, IDictionary dictionary, object value)
        {
            if (dictionary == null || keyQueue == null) return;

            if (keyQueue.Count > 0)
            {
                // Get the key, and then the value out from the IDictionary
                object key = keyQueue.Dequeue();
                object dictionaryValue = null;
                // A key missing from the table may be in "name[index]" form. "list[2]" reads
                // element 2 of the ArrayList under "list". An out-of-range index leaves nothing to
                // follow.
                if (dictionary.Contains(key))
                {
                    // Get the object from the dictionary
                    dictionaryValue = dictionary[key];
                }
                else
                {
                    string keyString = key.ToString();

                    if (m_ArrayListSuffixRegex.IsMatch(keyString))
                    {
                        string entireEntry = m_ArrayListSuffixRegex.Match(keyString).Value; // "[1]"
                        string justNumber = m_NumberRegex.Match(entireEntry).Value; // "1"
                        int index;

                        if (int.TryParse(justNumber, out index))
                        {
                            string keyWithoutSuffix = keyString.Replace(entireEntry, string.Empty);
                            ArrayList arrayList = (dictionary[keyWithoutSuffix] as ArrayList);
                            if (arrayList != null && index >= 0 && index < arrayList.Count)
                            {
                                dictionaryValue = arrayList[index];
                            }
                        }
                    }
                }

                // Attempt to set the value, if the dictionary value is not null. Otherwise return and don't
                // travel further down this path
                if (keyQueue.Count > 0)
                {
                    // Only a Hashtable continues the walk. Other IDictionary types end it.
                    IDictionary childIDictionary = dictionaryValue as Hashtable;
                    if (childIDictionary != null)
                    {
                        // Table of strings and something else
                        SetNestedValue(keyQueue, childIDictionary, value);
                    }
                    else
                    {
                        ArrayList childIEnumerable = dictionaryValue as ArrayList;
                        if (childIEnumerable != null)
                        {
                            // ArrayList of strings and something else
                            for (int i = 0; i < childIEnumerable.Count; i++)
                            {
                                childIDictionary = childIEnumerable[i] as IDictionary;
                                if (childIDictionary != null)
                                {
                                    // Each element walks the rest of the path from its own copy.
                                    SetNestedValue(new Queue(keyQueue), childIDictionary, value);
                                }
                            }
                        }
                    }
                }
                else if (dictionaryValue != null)
                {
                    // Get the type
                    Type dictionaryValueType = dictionaryValue.GetType();

                    // Check to see if the destination type is an ArrayList
                    if (dictionaryValue is ArrayList)
                    {
                        // Check if the value is an array value
                        string stringValue = value as string;
                        if (stringValue != null)
                        {
                            if (!m_ArrayListEntryRegex.IsMatch(stringValue))
                            {
                                // Split it by commas and create a new ArrayList with the split strings
                                string[] valueSplitByCommas = stringValue.Split(new char[] { ',' });
                                ArrayList listSplitByCommas = new ArrayList(valueSplitByCommas);

                                // Set the ArrayList as the new value
                                dictionary[key] = listSplitByCommas;
                            }
                        }
                    }
                    else if (dictionaryValueType.IsValueType || dictionaryValue is string)
                    {
                        string keyString = key.ToString();
                        // An indexed leaf such as "list[1]" replaces that element, converted to
                        // the element's type.
                        if (m_ArrayListSuffixRegex.IsMatch(keyString))
                        {
                            string entireEntry = m_ArrayListSuffixRegex.Match(keyString).Value; // "[1]"
                            string justNumber = m_NumberRegex.Match(entireEntry).Value; // "1"
                            int index;

                            if (int.TryParse(justNumber, out index))
                            {
                                string keyWithoutSuffix = keyString.Replace(entireEntry, string.Empty);
                                IList arrayList = (dictionary[keyWithoutSuffix] as IList);
                                if (arrayList != null && index >= 0 && index < arrayList.Count)
                                {
                                    // A value that does not convert leaves the element as it was.
                                    try
                                    {
                                        arrayList[index] = Convert.ChangeType(value, dictionaryValueType, CultureInfo.InvariantCulture);
                                    }
                                    catch (SystemException) { }
                                }
                            }
                        }
                        else
                        {
                            // The value keeps its stored type, so "2.5" onto a double stays a
                            // double, parsed with the invariant culture. A failed conversion is
                            // logged and the old value is kept.
                            try
                            {
                                dictionary[key] = Convert.ChangeType(value, dictionaryValueType, CultureInfo.InvariantCulture);
                            }
                            catch (SystemException e)
                            {
                                LogWarningFormat("Unable to convert \"{0}\" to \"{1}\". {2}", value, dictionaryValueType, e);
                            }
                        }
                    }
                    else
                    {
                        LogWarningFormat("Type \"{0}\" is unsupported. Supported types: ArrayList, String, ValueType.", dictionaryValueType);
                    }
                }
            }
        }

        static void Log(string message)
        {
            Debug.Log(DEBUG_TAG, message);
        }
        static void LogWarning(string message)
        {
            Debug.LogWarning(DEBUG_TAG, message);
        }
        static void LogWarningFormat(string format, params object[] parameters)
        {
            Debug.LogWarningFormat(DEBUG_TAG, format, parameters);
        }
    }
}
