using System;
using System.IO;

using UnityEngine;

namespace TelraTia.SaveManagerModule.FileStorage.Android
{
	/// <summary>
	/// Android file storage.
	/// </summary>
	public static class AndroidFileStorage
	{
		#region Constant/Static Fields

		private const string DEBUG_TAG = "AndroidFileStorage";

		#endregion

		#region Public Properties

		/// <summary>
		/// Indicates whether external storage is available and writable.
		/// </summary>
		public static bool IsExternalStorageWritable
		{
			get
			{
				// This only reports whether the write permission is granted; checkSelfPermission
				// returns 0 for a granted permission. Any JNI failure, including a missing support
				// library class, reads as false.
				return IsPermissionGranted(Permissions.WRITE_EXTERNAL_STORAGE);
			}
		}

		/// <summary>
		/// Gets the internal files path.
		/// </summary>
		/// <value>The internal files path.</value>
		public static string InternalFilesPath
		{
			get
			{
				return GetInternalFilesPath();
			}
		}

		/// <summary>
		/// Gets the external files path.
		/// </summary>
		/// <value>The external files path.</value>
		public static string ExternalFilesPath
		{
			get
			{
				return GetExternalFilesPath();
			}
		}

		/// <summary>
		/// Gets the preferred files path.
		/// </summary>
		/// <value>The preferred files path.</value>
		public static string PreferredFilesPath
		{
			get
			{
				return GetPreferredFilesPath();
			}
		}

		#endregion

		#region Public Methods

		/// <summary>
		/// Checks the existence of a file.
		/// </summary>
		/// <returns><c>true</c>, if the file exists, <c>false</c> otherwise.</returns>
		/// <param name="path">Path.</param>
		public static bool FileExists(string path)
		{
			bool exists = false;

			try
			{
				// The using blocks release the JNI references. A failure is logged and reported as
				// the file not existing.
				using (var file = new AndroidJavaObject("java.io.File", path))
				{
					exists = file.Call<bool>("exists");
				}
			}
			catch (Exception ex)
			{
				Debug.LogException(DEBUG_TAG, ex);
			}

			return exists;
		}

		/// <summary>
		/// Gets the data directory path.
		/// </summary>
		/// <returns>The data directory path.</returns>
		private static string GetDataDirectoryPath()
		{
			string dataDirectory = null;

			try
			{
				using (var activityClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
				{
					using (var activity = activityClass.GetStatic<AndroidJavaObject>("currentActivity"))
					{
						using (var applicationInfo = activity.Call<AndroidJavaObject>("getApplicationInfo"))
						{
							// Null if any call in the chain fails; the error is logged.
							dataDirectory = applicationInfo.Get<string>("dataDir");
						}
					}
				}
			}
			catch (Exception ex)
			{
				Debug.LogException(DEBUG_TAG, ex);
			}

			return dataDirectory;
		}

		/// <summary>
		/// Gets the internal files path.
		/// </summary>
		/// <returns>The internal files path.</returns>
		private static string GetInternalFilesPath()
		{
			var dataDirectory = GetDataDirectoryPath();

			// If the data directory lookup returned null, Path.Combine throws here instead of
			// returning null. The result is "<dataDir>/files" and is not canonicalized, unlike
			// PreferredFilesPath.
			return Path.Combine(dataDirectory, "files");
		}
			
		/// <summary>
		/// Gets the external files path.
		/// </summary>
		/// <returns>The external files path.</returns>
		private static string GetExternalFilesPath()
		{
			string externalFilesPath = null;

			try
			{
				using (var activityClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
				{
					using (var activity = activityClass.GetStatic<AndroidJavaObject>("currentActivity"))
					{
						// The Java method takes a type; null asks for the root of the app's external files.
						using (var context = activity.Call<AndroidJavaObject>("getExternalFilesDir", (object)null))
						{
							// Any failure, including no external directory being returned, is
							// logged and yields null.
							externalFilesPath = context.Call<string>("getCanonicalPath");
						}
					}
				}
			}
			catch (Exception ex)
			{
				Debug.LogException(DEBUG_TAG, ex);
			}

			return externalFilesPath;
		}

		/// <summary>
		/// Gets the preferred files path.
		/// </summary>
		/// <returns>The preferred files path.</returns>
		private static string GetPreferredFilesPath()
		{
			string preferredFilesPath = null;

			try
			{
				using (var activityClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
				{
					using (var activity = activityClass.GetStatic<AndroidJavaObject>("currentActivity"))
					{
						using (var context = activity.Call<AndroidJavaObject>("getFilesDir"))
						{
							// Canonical form resolves links, so this can differ textually from
							// InternalFilesPath for the same directory.
							preferredFilesPath = context.Call<string>("getCanonicalPath");
						}
					}
				}
			}
			catch (Exception ex)
			{
				Debug.LogException(DEBUG_TAG, ex);
			}

			return preferredFilesPath;
		}


		/// <summary>
		/// Determines whether the app has been granted a permission.
		/// </summary>
		/// <returns><c>true</c> if the permission is granted; otherwise, <c>false</c>.</returns>
		/// <param name="name">Permission name.</param>
		private static bool IsPermissionGranted(string name)
		{
			var granted = false;

			try
			{
				using (var contextCompat = new AndroidJavaClass("android.support.v4.content.ContextCompat"))
				{
					using (var activityClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
					{
						using (var activity = activityClass.GetStatic<AndroidJavaObject>("currentActivity"))
						{
							var grantValue = contextCompat.CallStatic<int>("checkSelfPermission", activity, name);
							granted = grantValue == 0;
						}
					}
				}
			}
			catch (Exception ex)
			{
				Debug.LogException(DEBUG_TAG, ex);
			}

			return granted;
		}

		#endregion

		#region Private Classes

		private static class Permissions
		{
			#region WRITE_EXTERNAL_STORAGE

			public const string WRITE_EXTERNAL_STORAGE = "android.permission.WRITE_EXTERNAL_STORAGE";

			#endregion
		}

		#endregion
	}
}
