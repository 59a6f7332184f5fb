using System;
using System.Collections.Generic;
using TelraTia.Initialization;
using TelraTia.Initialization.Modules;
using UnityEngine;

/// <summary>
/// The game's initializer, held by the initialization scene: it runs the module initializers in
/// order, then launches the flow of views from its first view.
/// </summary>
[CreateAssetMenu(fileName = "GameInitializer", menuName = "ScriptableObjects/Initialization/Game Initializer")]
public class NorleRiaGameInitializer : GameInitializer
{
    #region Fields

    [Tooltip("The module initializers, run in this order.")]
    [SerializeField]
    private List<ModuleInitializer> m_ModuleInitializers = new List<ModuleInitializer>();

    [Tooltip("The key of the flow's first view.")]
    [SerializeField]
    private string m_InitialViewKey = string.Empty;

    #endregion

    #region GameInitializer overrides

    protected override void InitializeGame()
    {
        // The remote resources SDK lives in the initialization scene, so configurations loaded by
        // the modules get its values.
        if (SwrveComponent.IsInstanceNull)
        {
            new GameObject(typeof(SwrveComponent).Name).AddComponent<SwrveComponent>();
        }

        foreach (ModuleInitializer module in m_ModuleInitializers)
        {
            module.Initialize();
            if (!module.IsInitialized)
            {
                throw new InvalidOperationException(module.name + " did not initialize");
            }
        }

        SingletonComponent<FlowManager>.Instance.Initialize(FlowManager.DEFAULT_FLOW_RESOURCE_PATH, m_InitialViewKey);
        AppFlow.Launch();
    }

    #endregion
}
