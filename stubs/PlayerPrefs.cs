// Stand-in for Unity's UnityEngine.PlayerPrefs: kept in PlayerPrefs.json under
// Application.persistentDataPath, read lazily and written on every change.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        private sealed class Store
        {
            public Dictionary<string, int> Ints = new Dictionary<string, int>();
            public Dictionary<string, float> Floats = new Dictionary<string, float>();
            public Dictionary<string, string> Strings = new Dictionary<string, string>();
        }

        private static Store s_Store;
        private static string s_LoadedFrom;

        private static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

        // Drops what is in memory; the next call reads the file again.
        internal static void Forget()
        {
            s_Store = null;
            s_LoadedFrom = null;
        }

        private static Store Data
        {
            get
            {
                string file = FilePath;
                if (s_Store == null || s_LoadedFrom != file)
                {
                    s_Store = null;
                    if (File.Exists(file))
                    {
                        try
                        {
                            s_Store = JsonConvert.DeserializeObject<Store>(File.ReadAllText(file));
                        }
                        catch (JsonException e)
                        {
                            Debug.LogWarning("PlayerPrefs: unreadable " + file + ": " + e.Message);
                        }
                    }
                    s_Store = s_Store ?? new Store();
                    s_LoadedFrom = file;
                }
                return s_Store;
            }
        }

        private static void Remove(string key)
        {
            Data.Ints.Remove(key);
            Data.Floats.Remove(key);
            Data.Strings.Remove(key);
        }

        public static void SetInt(string key, int value)
        {
            Remove(key);
            Data.Ints[key] = value;
            // Each setter writes the whole file at once, while Unity keeps changes in memory until
            // Save is called or the application quits.
            Save();
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            int v;
            return Data.Ints.TryGetValue(key, out v) ? v : defaultValue;
        }

        public static void SetFloat(string key, float value)
        {
            Remove(key);
            Data.Floats[key] = value;
            Save();
        }

        public static float GetFloat(string key, float defaultValue = 0f)
        {
            float v;
            return Data.Floats.TryGetValue(key, out v) ? v : defaultValue;
        }

        public static void SetString(string key, string value)
        {
            Remove(key);
            Data.Strings[key] = value ?? "";
            Save();
        }

        public static string GetString(string key, string defaultValue = "")
        {
            string v;
            return Data.Strings.TryGetValue(key, out v) ? v : defaultValue;
        }

        public static bool HasKey(string key) => Data.Ints.ContainsKey(key) || Data.Floats.ContainsKey(key) || Data.Strings.ContainsKey(key);

        public static void DeleteKey(string key)
        {
            Remove(key);
            Save();
        }

        public static void DeleteAll()
        {
            s_Store = new Store();
            s_LoadedFrom = FilePath;
            Save();
        }

        public static void Save() => File.WriteAllText(FilePath, JsonConvert.SerializeObject(Data, Formatting.Indented));
    }
}
