using Landano.Utilities;
using UnityEngine;

namespace Landano.Advertisements.Services
{
    /// <summary>
    /// Represents an advertisement and any associated metadata for display.
    /// </summary>
    public class Advertisement
    {
        private string m_Location;
        private string m_LocationPrefix;
        private float m_RewardValue;

        /// <summary>
        /// Values are fixed at construction; there are no setters.
        /// </summary>
        public Advertisement(string location, float reward, string locationPrefix)
        {
            m_Location = location;
            m_LocationPrefix = locationPrefix;
            m_RewardValue = reward;
        }

        public string Location => m_Location;

        public string LocationPrefix => m_LocationPrefix;

        /// <summary>
        /// Reward [gold] amount to provide to the user.
        /// </summary>
        public float RewardValue => m_RewardValue;
    }

    /// <summary>
    /// Represents a single ad request.
    /// </summary>
    public class AdRequest
    {
        private Advertisement m_Ad;
        private eType m_Type;

        public AdRequest(Advertisement ad, eType type)
        {
            m_Ad = ad;
            m_Type = type;
        }

        /// <summary>
        /// Represents the various types of ad requests.  Some ad services
        /// require pre-loading of ads and subsequent requests.
        /// </summary>
        public enum eType
        {
            /// <summary>
            /// Default value, so an uninitialised type reads as no request.
            /// </summary>
            NONE,
            /// <summary>
            /// Preloads an advertisement from a given service.  This is useful for ad services that require a preload
            /// before getting them to show later.
            /// </summary>
            PRELOAD_AD,
            /// <summary>
            /// Shows an early preloaded advertisement.
            /// </summary>
            SHOW_AD
        }

        public Advertisement Ad => m_Ad;

        public eType Type => m_Type;
    }

    /// <summary>
    /// Queue containing all ad requests.
    /// </summary>
    public static class AdRequestQueue
    {
        /// <summary>
        /// Shared by the whole process and not locked, so adding and taking should stay on one
        /// thread.
        /// </summary>
        static System.Collections.Generic.Queue<AdRequest> m_RequestQueue = new System.Collections.Generic.Queue<AdRequest>();

        /// <summary>
        /// Adds the specified ad request to the queue.
        /// </summary>
        /// <param name="request">Request.</param>
        public static void Add(AdRequest request)
        {
            // Null requests are accepted and will later come back from Get like any other entry.
            m_RequestQueue.Enqueue(request);
        }

        /// <summary>
        /// Gets the ad request off of the queue.
        /// </summary>
        /// <returns>The ad request.</returns>
        public static AdRequest Get()
        {
            // Returns null rather than throwing when the queue is empty, so callers must check for
            // null.
            AdRequest foundAd = null;

            if (m_RequestQueue.Count > 0)
            {
                foundAd = m_RequestQueue.Dequeue();
            }

            return foundAd;
        }
    }
}
