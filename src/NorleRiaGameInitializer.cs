using System;
using System.Collections.Generic;
using Landano.Telemetry.Amplitude;
using NorleRia.Benchmarking;
using NorleRia.Dressup;
using NorleRia.Dressup.Clothing;
using TelraTia.Initialization;
using TelraTia.Initialization.Modules;
using TelraTia.Telemetry;
using TelraTia.Telemetry.Services;
using UnityEngine;

/// <summary>
/// The game's initializer, held by the initialization scene: it runs the module initializers in
/// order, then launches the flow of views from its first view.
/// </summary>
[CreateAssetMenu(fileName = "GameInitializer", menuName = "ScriptableObjects/Initialization/Game Initializer")]
public class NorleRiaGameInitializer : GameInitializer
{
    #region Constants

    /// <summary>
    /// The save manager key of the telemetry services; each appends its name.
    /// </summary>
    private const string TELEMETRY_SAVE_MANAGER_KEY = "Telemetry";

    #endregion

    #region Fields

    [Tooltip("The module initializers, run in this order.")]
    [SerializeField]
    private List<ModuleInitializer> m_ModuleInitializers = new List<ModuleInitializer>();

    [Tooltip("The key of the flow's first view.")]
    [SerializeField]
    private string m_InitialViewKey = string.Empty;

    [Tooltip("The platform's Flurry key.")]
    [SerializeField]
    private string m_FlurryKey = string.Empty;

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

        InitializeTelemetry();
        InitializeDressup();

        SingletonComponent<FlowManager>.Instance.Initialize(FlowManager.DEFAULT_FLOW_RESOURCE_PATH, m_InitialViewKey);
        AppFlow.Launch();
    }

    #endregion

    #region Private methods

    /// <summary>
    /// Creates the telemetry services once the save manager and the localization are up, so that
    /// Telemetry events reach every service: the store location for the user properties, Flurry
    /// when the telemetry configuration enables it, and the Amplitude service, which loads the
    /// Amplitude wrapper's configuration and starts the SDK.
    /// </summary>
    private void InitializeTelemetry()
    {
        TelemetryLocationInfo.Initialize();

        if (LandanoTelemetry.Configuration.IsFlurryEnabled)
        {
            FlurryTracking.Instance.Initialize(m_FlurryKey);
        }

        TelemetryServiceManager.CreateService<AmplitudeTelemetryService>(TELEMETRY_SAVE_MANAGER_KEY);

        // The service hears the configuration's responses only from now on: loading it again
        // lets it take its enabled flag and send the install event on a first launch.
        AmplitudeWrapper.Configuration.Load();

        TelemetryServiceManager.UpdateUserProperties();
    }

    /// <summary>
    /// Starts the device benchmark, whose rendering quality picks the clothing shader, and loads
    /// the clothing catalogue, the tag table and the character before the first view can show a
    /// character.
    /// </summary>
    private void InitializeDressup()
    {
        Benchmark.RunBenchmarks(null);
        _ = CatalogueManager.Instance;
        _ = TagManager.Tags;
        _ = CharacterManager.Instance;
    }

    #endregion
}
