using UnityEngine;

namespace TelraTia.Initialization.Modules
{
    /// <summary>
    /// Initializes one module, then checks that the module reports itself initialized.
    /// </summary>
    public abstract class ModuleInitializer : ScriptableInitializer
    {
        #region ScriptableInitializer overrides

        public override void Initialize()
        {
            InitializeModule();
            if (!IsModuleInitialized())
            {
                OnFailure();
            }
        }

        #endregion

        #region Protected methods

        /// <summary>
        /// Initializes the module; calls OnSuccess or OnFailure when done.
        /// </summary>
        protected abstract void InitializeModule();

        /// <summary>
        /// Whether the module is up.
        /// </summary>
        protected abstract bool IsModuleInitialized();

        #endregion
    }

    /// <summary>
    /// A module initializer that reads a settings asset.
    /// </summary>
    public abstract class ModuleInitializer<TSettings> : ModuleInitializer where TSettings : ModuleSettings
    {
        #region Fields

        [Tooltip("The settings of the module.")]
        [SerializeField]
        protected TSettings m_Settings;

        #endregion
    }
}
