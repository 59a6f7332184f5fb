/*
 * Polls Unity's reachability flag each frame and, when it flips between reachable and not, passes
 * the new value to each registered callback. Initialize seeds the last-seen value, so the
 * callbacks hear only about real changes, not the starting state.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Landano
{
    /// <summary>
    /// Tells whether the device can reach the internet, and tells the registered callbacks when
    /// that changes.
    /// </summary>
    public class LandanoInternetReachability : SingletonComponent<LandanoInternetReachability>
    {
        #region Fields

        private readonly List<Action<bool>> m_Callbacks = new List<Action<bool>>();

        /// <summary>
        /// Last value Update saw; callbacks fire only when a frame reads a different one.
        /// </summary>
        private bool m_WasReachable;

        #endregion

        #region Properties

        public bool IsInternetReachable
        {
            get { return Application.internetReachability != NetworkReachability.NotReachable; }
        }

        #endregion

        #region Unity methods

        protected override void Initialize()
        {
            m_WasReachable = IsInternetReachable;
        }

        protected void Update()
        {
            bool isReachable = IsInternetReachable;
            if (isReachable != m_WasReachable)
            {
                m_WasReachable = isReachable;
                // Iterating a copy lets a callback register or unregister during the loop without
                // breaking the enumeration.
                foreach (Action<bool> callback in m_Callbacks.ToArray())
                {
                    callback(isReachable);
                }
            }
        }

        #endregion

        #region Public methods

        public void RegisterCallback(Action<bool> callback)
        {
            // Null and duplicate delegates are ignored, so each callback runs at most once per
            // change.
            if (callback != null && !m_Callbacks.Contains(callback))
            {
                m_Callbacks.Add(callback);
            }
        }

        public void UnRegisterCallback(Action<bool> callback)
        {
            m_Callbacks.Remove(callback);
        }

        #endregion
    }
}
