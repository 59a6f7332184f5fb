using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Landano.Advertisements
{
    /// <summary>
    /// Shows and preloads one SDK's ads for the locations its wrapper hands over, highest priority
    /// first. A subclass asks its SDK whether an ad is ready, loads it and shows it.
    /// </summary>
    public abstract class AdHandler : MonoBehaviour
    {
        #region Constants

        /// <summary>
        /// How long a preload waits for a reward video [s], and how often it checks the cache.
        /// </summary>
        private const float PRELOAD_TIMEOUT = 30f;
        private const float CACHE_CHECK_INTERVAL = 1f;

        #endregion

        #region Public methods

        /// <summary>
        /// Shows the first ready ad and reports whether one was shown. When none is ready, it
        /// starts loading them for a later request and reports false. Locations of an unknown type
        /// are skipped.
        /// </summary>
        public void ManageAd(IOrderedEnumerable<AdConfig.AdEntry> sortedAds, Action<bool> callback, bool testMode)
        {
            List<AdConfig.AdEntry> entries = sortedAds.Where(e => e.AdType() != AdConfig.AdType.None).ToList();
            AdConfig.AdEntry ready = entries.FirstOrDefault(IsReady);

            if (ready != null)
            {
                ShowAd(ready.Id, IsReward(ready));
            }
            else
            {
                entries.ForEach(e => LoadAd(e.Id, IsReward(e)));
            }

            if (testMode)
            {
                Debug.Log(GetType().Name + ": " + (ready != null ? "showing " + ready.AdType() + " ad '" + ready.Id + "'" : "no ad ready"));
            }

            if (callback != null)
            {
                callback(ready != null);
            }
        }

        /// <summary>
        /// Loads the reward videos that are not ready, then reports whether one is ready, as soon
        /// as one is or once the wait is over.
        /// </summary>
        public void ManagePreloadRewardVideo(IOrderedEnumerable<AdConfig.AdEntry> sortedAds, Action<bool> callback)
        {
            StartCoroutine(PreloadRewardVideos(sortedAds.Where(IsReward).ToList(), callback));
        }

        #endregion

        #region Protected methods

        /// <summary>
        /// Whether the SDK holds a loaded ad for the id.
        /// </summary>
        protected abstract bool IsAdReady(string id, bool reward);

        /// <summary>
        /// Asks the SDK to load an ad for the id.
        /// </summary>
        protected abstract void LoadAd(string id, bool reward);

        /// <summary>
        /// Asks the SDK to show the loaded ad of the id.
        /// </summary>
        protected abstract void ShowAd(string id, bool reward);

        #endregion

        #region Private methods

        private IEnumerator PreloadRewardVideos(List<AdConfig.AdEntry> entries, Action<bool> callback)
        {
            foreach (AdConfig.AdEntry entry in entries.Where(e => !IsReady(e)))
            {
                LoadAd(entry.Id, true);
            }

            float waited = 0f;
            while (entries.Count > 0 && !entries.Any(IsReady) && waited < PRELOAD_TIMEOUT)
            {
                yield return new WaitForSeconds(CACHE_CHECK_INTERVAL);
                waited += CACHE_CHECK_INTERVAL;
            }

            if (callback != null)
            {
                callback(entries.Any(IsReady));
            }
        }

        private bool IsReady(AdConfig.AdEntry entry)
        {
            return IsAdReady(entry.Id, IsReward(entry));
        }

        private static bool IsReward(AdConfig.AdEntry entry)
        {
            return entry.AdType() == AdConfig.AdType.Reward;
        }

        #endregion
    }
}
