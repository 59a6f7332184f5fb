// Stand-in for the Swrve SDK (SwrveComponent, SwrveSDK and Swrve.ResourceManager): no network.
// The remote resources are read from a local JSON file that the setting
// SwrveComponent.ResourcesFilePath names (by default the environment variable
// SWRVE_RESOURCES_FILE): an object of resource names, each an object of attribute names and string
// values, e.g. {"Telemetry": {"EventBlacklist": "a,b"}}. No file means no resources.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Swrve.ResourceManager;
using UnityEngine;

public class SwrveComponent : MonoBehaviour
{
    private static SwrveComponent s_Instance;

    /// <summary>Stand-in setting: the file the resources are read from.</summary>
    public static string ResourcesFilePath { get; set; } = Environment.GetEnvironmentVariable("SWRVE_RESOURCES_FILE");

    public static event Action ResourcesUpdatedCallback;

    public static SwrveComponent Instance
    {
        get { return s_Instance; }
    }

    public static bool IsInstanceNull
    {
        get { return s_Instance == null; }
    }

    public SwrveSDK SDK { get; private set; }

    private void Awake()
    {
        s_Instance = this;
        SDK = new SwrveSDK();
        SDK.RefreshResources();
    }

    private void OnDestroy()
    {
        if (s_Instance == this)
        {
            s_Instance = null;
        }
    }

    internal static void RaiseResourcesUpdated()
    {
        if (ResourcesUpdatedCallback != null)
        {
            ResourcesUpdatedCallback();
        }
    }
}

public class SwrveSDK
{
    public bool Initialised { get; private set; }

    public SwrveResourceManager ResourceManager { get; } = new SwrveResourceManager();

    /// <summary>Stand-in only: reads the resources file again and reports the update.</summary>
    public void RefreshResources()
    {
        var resources = new Dictionary<string, SwrveResource>();
        string path = SwrveComponent.ResourcesFilePath;
        if (!string.IsNullOrEmpty(path) && File.Exists(path))
        {
            var data = JsonConvert.DeserializeObject<Dictionary<string, Dictionary<string, string>>>(File.ReadAllText(path));
            foreach (var entry in data)
            {
                resources[entry.Key] = new SwrveResource(entry.Value);
            }
        }
        ResourceManager.SetResources(resources);
        Initialised = true;
        SwrveComponent.RaiseResourcesUpdated();
    }
}

namespace Swrve.ResourceManager
{
    public class SwrveResource
    {
        public SwrveResource(Dictionary<string, string> attributes)
        {
            Attributes = attributes;
        }

        public Dictionary<string, string> Attributes { get; private set; }
    }

    public class SwrveResourceManager
    {
        private Dictionary<string, SwrveResource> m_Resources = new Dictionary<string, SwrveResource>();

        /// <summary>The version the resources are published under; none here.</summary>
        public string ResourceVersion { get; set; }

        public SwrveResource GetResource(string uid)
        {
            SwrveResource resource;
            return m_Resources.TryGetValue(uid, out resource) ? resource : null;
        }

        internal void SetResources(Dictionary<string, SwrveResource> resources)
        {
            m_Resources = resources;
        }
    }
}
