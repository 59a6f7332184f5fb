using TelraTia.JsonUtilities;
using TelraTia.Configurations.Filtering;

namespace TelraTia.Configurations
{
	/// <summary>
	/// An abstract class for dynamic configurations that are updatable via the Swrve service.
	/// </summary>
	public abstract class SwrveDynamicConfiguration : FilterableConfiguration
	{
		/// <summary>
		/// Defaults to true, so remote values are fetched for the current resource version unless a
		/// caller turns this off.
		/// </summary>
		private bool m_UseVersionedResources = true; //Whether or not to use resource versioning to retrieve the configuration online

		public bool UseVersionedResources
		{
			get
			{
				return m_UseVersionedResources;
			}
			set { m_UseVersionedResources = value;}
		}

		#region MonoBehaviour methods
		/// <summary>
		/// Override for MonoBehaviour OnEnable method
		/// </summary>
		protected override void OnEnable()
		{
			base.OnEnable();

			// Subscribed only while enabled and removed in OnDisable, so a disabled or destroyed
			// configuration never reloads from a remote update.
			SwrveComponent.ResourcesUpdatedCallback += OnSwrveResourcesUpdated;
		}

		/// <summary>
		/// Override for MonoBehaviour OnDisable method
		/// </summary>
		protected override void OnDisable()
		{
			base.OnDisable();

			SwrveComponent.ResourcesUpdatedCallback -= OnSwrveResourcesUpdated;
		}
		#endregion

		#region TelraTia.Configurations.Configuration methods

		/// <summary>
		/// Update the supplied configuration from Swrve, using the current resource version when versioned resources are enabled.
		/// </summary>
		/// <param name="configuration">Configuration.</param>
		protected override void Preprocess(JSONFile configuration)
		{
			base.Preprocess(configuration);

			// A null configuration skips the remote update entirely rather than failing.
			if (configuration != null)
			{
				string resourceVersion = null;

				if (m_UseVersionedResources)
				{
					resourceVersion = GetResourceVersion();
				}

				configuration.UpdateFromSwrve(resourceVersion);
			}
		}
		#endregion

		#region helper methods
		/// <summary>
		/// Returns null when the Swrve component is missing, its SDK is null or not yet
		/// initialised, or it has no resource manager; callers then update without a version.
		/// </summary>
		protected static string GetResourceVersion()
		{
			string resourceVersion = null;

			if (SwrveComponent.IsInstanceNull == false)
			{
				var swrveSDK = SwrveComponent.Instance.SDK;
				if (swrveSDK != null && swrveSDK.Initialised)
				{
					var resourceManager = swrveSDK.ResourceManager;
					if (resourceManager != null)
					{
						resourceVersion = resourceManager.ResourceVersion;
					}
				}
			}

			return resourceVersion;
		}
		#endregion

		#region Swrve update override
		private void OnSwrveResourcesUpdated()
		{
			JSONFile tempConfiguration = null;

			// With nothing loaded, reload from a new empty JSONFile so a remote update can still
			// populate settings.
			if (m_Configuration == null)
			{
				tempConfiguration = UnityEngine.ScriptableObject.CreateInstance<JSONFile>();
			}
			else
			{
				// Reload from a clone so the remote update works on a copy of the current data.
				tempConfiguration = m_Configuration.Clone();
			}

			Reload(tempConfiguration);
		}
		#endregion
	}
}
