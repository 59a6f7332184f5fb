// Stand-in for the device's photo library (the system gallery the game saves posts into): no
// system gallery here. The permission is granted unless a test's own call denies it, and a saved
// image is written as a PNG file into the PhotoLibrary folder under the persistent data path.
using System;
using System.IO;

namespace UnityEngine
{
    public static class PhotoLibrary
    {
        private static bool s_IsDenied;

        /// The folder the saved images go to.
        public static string FolderPath => Path.Combine(Application.persistentDataPath, "PhotoLibrary");

        /// Stand-in only: a test's call that makes the device deny (or grant again) the permission.
        public static void SetPermissionDenied(bool isDenied) => s_IsDenied = isDenied;

        /// Asks the user for the permission; the answer comes at once.
        public static void RequestPermission(Action<bool> onAnswered) => onAnswered(!s_IsDenied);

        public static bool HasPermission => !s_IsDenied;

        /// Writes the PNG bytes as name.png (an unnamed image gets a name of its time, as a gallery
        /// names it); returns false without the permission.
        public static bool SaveImage(byte[] png, string name)
        {
            if (s_IsDenied)
            {
                return false;
            }
            if (string.IsNullOrEmpty(name))
            {
                name = "IMG_" + DateTime.Now.ToString("yyyyMMdd_HHmmss_fff");
            }
            Directory.CreateDirectory(FolderPath);
            File.WriteAllBytes(Path.Combine(FolderPath, name + ".png"), png);
            return true;
        }

        /// The free space of the disk behind the persistent data path, in megabytes.
        public static float FreeSpaceMB => new DriveInfo(Path.GetPathRoot(Path.GetFullPath(Application.persistentDataPath))).AvailableFreeSpace / (1024f * 1024f);

        internal static void Reset() => s_IsDenied = false;
    }
}
