using System;
using TelraTia.JsonUtilities;
using UnityEngine;

namespace TelraTia.Configurations
{
    /// <summary>
    /// A configuration read from the JSON file of its key under Resources/Configs, which a
    /// subclass may update before its values are read. Each (re)load raises Updated, then
    /// ServerResponseReceived once the remote values are in.
    /// </summary>
    public abstract class DynamicConfiguration : ScriptableObject
    {
        #region Events

        public event Action<DynamicConfiguration> Updated;

        public event Action<DynamicConfiguration> ServerResponseReceived;

        #endregion

        #region Fields

        /// <summary>
        /// The file the values were last read from.
        /// </summary>
        protected JSONFile m_Configuration;

        #endregion

        #region Properties

        /// <summary>
        /// The key of the configuration's file.
        /// </summary>
        protected abstract string Key { get; }

        #endregion

        #region Public methods

        /// <summary>
        /// Creates a configuration and loads it.
        /// </summary>
        public static T Create<T>() where T : DynamicConfiguration
        {
            T configuration = CreateInstance<T>();
            configuration.Load();
            return configuration;
        }

        /// <summary>
        /// Loads the configuration from its file; a missing file leaves the defaults.
        /// </summary>
        public void Load()
        {
            JSONFile file = CreateInstance<JSONFile>();
            file.Initialize(JSONFile.DefaultPathWithKey(Key));
            if (string.IsNullOrEmpty(file.FileKey))
            {
                file.FileKey = Key;
            }
            Reload(file);
        }

        #endregion

        #region Protected methods

        protected virtual void OnEnable()
        {
        }

        protected virtual void OnDisable()
        {
        }

        /// <summary>
        /// Updates the file before its values are read.
        /// </summary>
        protected virtual void Preprocess(JSONFile configuration)
        {
        }

        /// <summary>
        /// Reads the configuration's values from the file.
        /// </summary>
        protected abstract void LoadFromJsonFile(JSONFile jsonFile);

        /// <summary>
        /// Reads the configuration again from a file.
        /// </summary>
        protected void Reload(JSONFile configuration)
        {
            Preprocess(configuration);
            m_Configuration = configuration;
            LoadFromJsonFile(configuration);

            if (Updated != null)
            {
                Updated(this);
            }
            if (ServerResponseReceived != null)
            {
                ServerResponseReceived(this);
            }
        }

        #endregion
    }
}
