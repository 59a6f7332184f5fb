using TelraTia.UnityDependencyInjection;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Landano.Advertisements.Services
{
    /// <summary>
    /// Wraps a named ad providing service and its advertisement.
    /// </summary>
    public class AdService
    {
        private string m_ServiceName;
        private int m_Priority;
        private AdWrapper m_Advertisement;

        public AdService(string serviceName, AdWrapper advertisement, int priority = 0)
        {
            m_ServiceName = serviceName;
            m_Advertisement = advertisement;
            m_Priority = priority;
        }

        /// <summary>
        /// Leaves name, advertisement and priority at null, null and zero.
        /// </summary>
        public AdService() { }

        /// <summary>
        /// Gets the priority of this service.
        /// </summary>
        public int Priority => m_Priority;

        /// <summary>
        /// Gets the encapsulated advertisement.
        /// </summary>
        public AdWrapper Advertisement => m_Advertisement;

        /// <summary>
        /// Set only through the three-argument constructor.
        /// </summary>
        public string ServiceName => m_ServiceName;
    }
}
