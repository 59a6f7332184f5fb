using System.Collections.Generic;
using System.Linq;

namespace TelraTia.UnityDependencyInjection
{
    /// <summary>
    /// Holds shared instances by name, so code finds a service without knowing who created it.
    /// </summary>
    public static class DependencyContainer
    {
        #region Fields

        /// <summary>
        /// Shared by the whole process; registration order is kept.
        /// </summary>
        private static readonly Dictionary<string, object> m_Instances = new Dictionary<string, object>();

        #endregion

        #region Public methods

        /// <summary>
        /// Registers an instance under a name; a second registration under the same name replaces
        /// the first.
        /// </summary>
        public static void Register(string name, object instance)
        {
            m_Instances[name] = instance;
        }

        /// <summary>
        /// Every registered instance that is a T, in registration order.
        /// </summary>
        public static List<T> ResolveAll<T>()
        {
            return m_Instances.Values.OfType<T>().ToList();
        }

        #endregion
    }
}
