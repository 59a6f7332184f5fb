namespace TelraTia.SaveManagerModule.FileStorage
{
    /// <summary>
    /// A file of keyed values that is loaded and saved as a whole.
    /// </summary>
    public interface ISaveFile
    {
        string FilePath { get; }
        bool IsTrusted { get; }
        int Version { get; }

        void Clear();
        bool ContainsKey(string key);
        void Load();
        float Load(string key, float defaultValue);
        int Load(string key, int defaultValue);
        string Load(string key, string defaultValue);
        void Remove(string key);
        bool Save();
        void Save(string key, object value);
    }
}
