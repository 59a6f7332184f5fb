using UnityEngine;

namespace TelraTia.Initialization
{
    /// <summary>
    /// An asset that initializes a part of the game and reports whether it succeeded.
    /// </summary>
    public abstract class ScriptableInitializer : ScriptableObject
    {
        #region Properties

        /// <summary>
        /// True once the initialization reported success.
        /// </summary>
        public bool IsInitialized
        {
            get { return m_IsInitialized; }
        }

        #endregion

        #region Fields

        private bool m_IsInitialized;

        #endregion

        #region Public methods

        /// <summary>
        /// Runs the initialization.
        /// </summary>
        public abstract void Initialize();

        #endregion

        #region Protected methods

        /// <summary>
        /// Marks the initialization as successful.
        /// </summary>
        protected virtual void OnSuccess()
        {
            m_IsInitialized = true;
            UnityEngine.Debug.Log(name + " initialized");
        }

        /// <summary>
        /// Marks the initialization as failed.
        /// </summary>
        protected virtual void OnFailure()
        {
            m_IsInitialized = false;
            UnityEngine.Debug.LogError(name + " failed to initialize");
        }

        #endregion
    }
}
