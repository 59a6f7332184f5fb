/*
 * Loads the cross-promo configuration and creates the promo controller when the singleton
 * initializes, then passes configuration changes on through a static event. Initialize loads the
 * configuration from a Resources override path, or falls back to a fresh default instance. It then
 * subscribes to the configuration's Updated event, so each change reaches ConfigurationUpdated
 * listeners as a CrossPromoConfiguration. Last, it instantiates the controller prefab, parents it
 * under this object and anchors it to the bottom of the screen.
 */
using UnityEngine;
using TelraTia.Configurations;
using System;
using System.IO;

namespace Landano.CrossPromo
{
    public class CrossPromoDrawer : SingletonComponent<CrossPromoDrawer>
    {
        private const string OVERRIDE_CONFIG_PATH = "DynamicConfigs/CrossPromo";
		private const string PREFAB_PATH = "Prefabs/CrossPromoController";
		
        private CrossPromoConfiguration m_Configuration = null;
        public CrossPromoConfiguration Configuration
        {
            get { return m_Configuration; }
        }

        /// <summary>
        /// Static, so handlers can be added without a reference to the drawer instance;
        /// OnConfigurationUpdated raises it.
        /// </summary>
        private static event Action<CrossPromoConfiguration> m_ConfigurationUpdated = null;
        public static event Action<CrossPromoConfiguration> ConfigurationUpdated
        {
            add { m_ConfigurationUpdated += value; }
            remove { m_ConfigurationUpdated -= value; }
        }

		private CrossPromoController m_CrossPromoController = null;
		public CrossPromoController Controller
		{
			get { return m_CrossPromoController; }
		}

        protected override void Initialize ()
        {
            base.Initialize ();

            // Load always returns an asset: the Resources override if one exists, otherwise a new
            // default instance, already loaded.
            m_Configuration = Load<CrossPromoConfiguration>(OVERRIDE_CONFIG_PATH);
            if (m_Configuration != null)
            {
                m_Configuration.Updated += OnConfigurationUpdated;
            }
			
			// Get and set up the controller prefab
			m_CrossPromoController = Instantiate(Resources.Load<CrossPromoController>(PREFAB_PATH));
			if (m_CrossPromoController != null)
			{
				// Passing true keeps the controller's world position when it moves under this
				// object.
				m_CrossPromoController.transform.SetParent(transform, true) ;

				// Set it to the bottom of the screen.
				m_CrossPromoController.SetToAnchor(CrossPromoController.eScreenPosition.BOTTOM) ;
			}
        }

        /// <summary>
        /// With no asset at the path, a new instance is named after the type; otherwise the asset
        /// is named after the path's file part, so "DynamicConfigs/CrossPromo" gives "CrossPromo".
        /// The asset's own Load runs before it is returned in both cases.
        /// </summary>
        private static T Load<T>(string overrideResourcePath = "") where T : DynamicConfiguration
        {
            T asset = Resources.Load<T>(overrideResourcePath);
            
            if (asset == null)
            {
                asset = ScriptableObject.CreateInstance<T>();
                asset.name = typeof(T).Name;
            }
            else
            {
                asset.name = Path.GetFileNameWithoutExtension(overrideResourcePath);
            }
            
            if (asset != null)
            {
                asset.Load();
            }

            return asset;
        }

        private static void OnConfigurationUpdated(DynamicConfiguration config)
        {
            if (m_ConfigurationUpdated != null)
            {
                // The as cast gives listeners null if the updated config is not a
                // CrossPromoConfiguration.
                m_ConfigurationUpdated(config as CrossPromoConfiguration);
            }
        }
    }
}
