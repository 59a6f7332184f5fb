using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace TelraTia.AssetDownloader.FileIO
{
    /// <summary>
    /// The downloaded files, by their paths relative to the folder they are downloaded to, the
    /// persistent data folder.
    /// </summary>
    public static class Files
    {
        #region Properties

        public static FileLocation PersistentAssets
        {
            get { return new FileLocation(Application.persistentDataPath); }
        }

        #endregion

        #region Public methods

        public static bool Exists(string relativePath)
        {
            return File.Exists(GetLocalPath(relativePath));
        }

        public static string GetLocalPath(string relativePath)
        {
            return Path.Combine(Application.persistentDataPath, relativePath);
        }

        #endregion
    }

    /// <summary>
    /// A folder of downloaded files.
    /// </summary>
    public class FileLocation
    {
        #region Fields

        private readonly string m_Root;

        #endregion

        #region Constructors

        public FileLocation(string root)
        {
            m_Root = root;
        }

        #endregion

        #region Public methods

        /// <summary>
        /// The paths, relative to this folder, of the files under the relative path that match the
        /// pattern; none when that folder is missing.
        /// </summary>
        public IList<string> GetFileListing(string relativePath, string searchPattern, bool recursive)
        {
            var listing = new List<string>();
            string path = Path.Combine(m_Root, relativePath);
            if (Directory.Exists(path))
            {
                foreach (string file in Directory.GetFiles(path, searchPattern, recursive ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly))
                {
                    listing.Add(Path.GetRelativePath(m_Root, file));
                }
            }
            return listing;
        }

        #endregion
    }
}
