/*
 * Keeps a static table of loaded asset bundles keyed by relative path, so each path is loaded from
 * disk at most once while it stays in the table. Load returns the cached bundle or reads the file
 * through Files and records it, and Add records a bundle loaded elsewhere. The Unload overloads
 * each resolve to a path, unload the bundle and drop its entry. Each entry's last-access time,
 * refreshed whenever its Bundle is read, lets UnloadOldestBundle evict the least recently used
 * one.
 */
using System.Collections.Generic;
using System.Linq;
using TelraTia.AssetDownloader.FileIO;
using System.IO;
using TelraTia.AssetDownloader.AssetBundles;

namespace TelraTia.AssetDownloader.AssetBundles
{
    public static class AssetBundleCollection
    {
        private const string DEBUG_TAG = "AssetBundleCollection";

        /// <summary>
        /// Loaded asset bundles keyed to corresponding relative paths
        /// </summary>
        public static IDictionary<string, LoadedAssetBundle> LoadedBundles { get { return m_LoadedBundles; } }
        /// <summary>
        /// Rebuilt from a file listing on every read, not cached.
        /// </summary>
        public static IList<string> DownloadedBundles { get { return GetDownloadedBundles(); } }
        private static IDictionary<string, LoadedAssetBundle> m_LoadedBundles = new Dictionary<string, LoadedAssetBundle>();

        /// <summary>
        /// Returns null when the path has no entry; reading the entry here doesn't refresh its
        /// access time, since Bundle isn't touched.
        /// </summary>
        public static LoadedAssetBundle GetLoadedBundle(string relativePath)
        {
            LoadedAssetBundle bundle = null;
            if (m_LoadedBundles.ContainsKey(relativePath))
            {
                bundle = m_LoadedBundles[relativePath];
            }

            return bundle;
        }

        /// <summary>
        /// General file existence check
        /// </summary>
        public static bool Exists(string relativePath)
        {
            return Files.Exists(relativePath);
        }

		/// <summary>
		/// Checks if bundle is already loaded into memory
		/// </summary>
		public static bool BundleIsLoaded(string relativePath)
        {
            return m_LoadedBundles.ContainsKey(relativePath);
        }

        /// <summary>
        /// Load bundle
        /// </summary>
        /// <returns>Loaded bundle. If found already loaded returns previously loaded bundle</returns>
        public static UnityEngine.AssetBundle Load(string relativePath)
        {
            UnityEngine.AssetBundle bundle = null;
            if (BundleIsLoaded(relativePath))
            {
                Log("Bundle Already Loaded!");
                // Going through Bundle refreshes the entry's last-access time, which moves it
                // later in eviction order.
                bundle = m_LoadedBundles[relativePath].Bundle;
            }
            else
            {
                Log("Bundle Not Loaded.");
                bundle = LoadAssetBundle(relativePath);
            }

            return bundle;
        }

        public static void Add(string relativePath, UnityEngine.AssetBundle bundle)
        {
            // The first bundle recorded for a path stays; a later one for the same path is ignored
            // and left loaded.
            if (!m_LoadedBundles.ContainsKey(relativePath))
            {
                m_LoadedBundles.Add(relativePath, new LoadedAssetBundle(bundle));
            }
        }

        /// <summary>
        /// Unload bundle located at given relative path
        /// </summary>
        public static void Unload(string relativePath, bool unloadAllObjects = true)
        {
            if (m_LoadedBundles.ContainsKey(relativePath))
            {
                LoadedAssetBundle bundle = m_LoadedBundles[relativePath];
                // An entry whose bundle is null is left in the table.
                if (bundle != null && bundle.Bundle != null)
                {
                    Log("Unloading " + relativePath + ". All Obj? " + unloadAllObjects.ToString());
                    bundle.Bundle.Unload(unloadAllObjects);
                    m_LoadedBundles.Remove(relativePath);
                }
            }
        }

        /// <summary>
        /// Unload given bundle
        /// </summary>
        public static void Unload(UnityEngine.AssetBundle bundle, bool unloadAllObjects = true)
        {
            // First throws InvalidOperationException when the bundle isn't in the table, and each
            // Bundle read during the search stamps the entries it passes as just accessed.
            string key = m_LoadedBundles.First(kvp => kvp.Value.Bundle.Equals(bundle)).Key;
            Unload(key, unloadAllObjects);
        }

        /// <summary>
        /// Unload given bundle
        /// </summary>
        public static void Unload(LoadedAssetBundle bundle, bool unloadAllObjects = true)
        {
            // Matches the wrapper itself rather than its bundle, and throws the same way when it
            // is absent.
            string key = m_LoadedBundles.First(kvp => kvp.Value.Equals(bundle)).Key;
            Unload(key, unloadAllObjects);
        }

        public static void UnloadOldestBundle()
        {
            // Works on a copy, so sorting doesn't touch the dictionary.
            List<KeyValuePair<string, LoadedAssetBundle>> loadedbundleList = m_LoadedBundles.ToList();

            if (loadedbundleList.Count > 0)
            {
                // Sorted ascending by last access, so index 0 is the least recently read; an entry
                // never read through Bundle has the default time and comes first.
                loadedbundleList.Sort(SortBundles);
                Unload(loadedbundleList[0].Key);
            }
        }

        /// <summary>
        /// Comparison function used to sort based on last accessed times
        /// </summary>
        private static int SortBundles(KeyValuePair<string, LoadedAssetBundle> bundleA, KeyValuePair<string, LoadedAssetBundle> bundleB)
        {
            return System.DateTime.Compare(bundleA.Value.LastAccessed, bundleB.Value.LastAccessed);
        }

        /// <summary>
        /// Gets a list of the relative paths of downloaded bundles
        /// </summary>
        private static IList<string> GetDownloadedBundles()
        {
            string platform = UnityEngine.Application.platform.ToString();
            string path = Path.Combine("Bundles", platform);

            IList<string> bundlesList = Files.PersistentAssets.GetFileListing(path, "*.unity3d", true);

            return bundlesList;
        }

        /// <summary>
        /// Internal bundle loading
        /// </summary>
        private static UnityEngine.AssetBundle LoadAssetBundle(string relativePath)
        {
            UnityEngine.AssetBundle bundle = null;

            // A missing file, or one that fails to load, returns null and records nothing.
            if (Files.Exists(relativePath))
            {
                string localPath = Files.GetLocalPath(relativePath);
                // The new entry is stamped with its load time but no access time, since the bundle
                // is returned directly rather than through Bundle.
                bundle = UnityEngine.AssetBundle.LoadFromFile(localPath);
                if (bundle != null)
                {
                    m_LoadedBundles.Add(relativePath, new LoadedAssetBundle(bundle));
                }
            }

            return bundle;
        }

        #region Debugging

        /// <summary>
        /// Simple debugging message
        /// </summary>
        private static void Log(string message)
        {
            Debug.Log(DEBUG_TAG, message);
        }

        #endregion
    }
}
