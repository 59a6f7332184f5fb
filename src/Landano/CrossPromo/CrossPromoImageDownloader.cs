using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.Networking;

namespace Landano.CrossPromo
{
    /// <summary>
    /// Downloads the cross-promo tray images. Image paths are queued with AddImageRequest and
    /// fetched together by DownloadImages; each result then stays available through
    /// GetImageDataForApp. A path that is a URL is fetched as it is, any other path relative to
    /// ImageBaseUrl. Downloaded images are resampled to the tray buttons' resolution. An image that
    /// arrived is kept and not fetched again; a failed one is fetched again when next requested.
    /// </summary>
    public static class CrossPromoImageDownloader
    {
        #region Constants

        private const string DEBUG_TAG = "CrossPromo";

        // Folder of the persistent data path that relative image paths are read from
        private const string IMAGE_FOLDER = "CrossPromo";

        private const string URL_SCHEME_SEPARATOR = "://";

        #endregion

        #region Fields

        private static readonly List<string> s_PendingRequests = new List<string>();
        private static readonly Dictionary<string, CrossPromoImageData> s_ImageData = new Dictionary<string, CrossPromoImageData>();

        #endregion

        #region Properties

        /// <summary>
        /// The URL that relative image paths are fetched from: the CrossPromo folder of the
        /// persistent data path.
        /// </summary>
        private static string ImageBaseUrl
        {
            get { return new Uri(Path.Combine(Application.persistentDataPath, IMAGE_FOLDER) + "/").AbsoluteUri; }
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Queues an image for the next DownloadImages. An empty path, an image already downloaded
        /// and one already queued are not queued again.
        /// </summary>
        public static void AddImageRequest(string imagePath)
        {
            if (string.IsNullOrEmpty(imagePath) || s_PendingRequests.Contains(imagePath))
            {
                return;
            }

            CrossPromoImageData imageData;
            if (s_ImageData.TryGetValue(imagePath, out imageData) && imageData.Result == eDownloadResult.SUCCESS)
            {
                return;
            }

            s_PendingRequests.Add(imagePath);
        }

        /// <summary>
        /// Downloads every queued image on the host's coroutines, then calls onComplete, whether
        /// the downloads succeeded or not. With nothing queued, onComplete is called at once.
        /// </summary>
        public static void DownloadImages(Action onComplete, MonoBehaviour coroutineHost)
        {
            List<string> imagePaths = new List<string>(s_PendingRequests);
            s_PendingRequests.Clear();

            coroutineHost.StartCoroutine(Download(imagePaths, onComplete));
        }

        /// <summary>
        /// The result of an image's last download. An image never requested, or still downloading,
        /// gives the NONE result without a texture.
        /// </summary>
        public static CrossPromoImageData GetImageDataForApp(string imagePath)
        {
            CrossPromoImageData imageData;
            if (imagePath != null && s_ImageData.TryGetValue(imagePath, out imageData))
            {
                return imageData;
            }
            return new CrossPromoImageData(eDownloadResult.NONE, null);
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Sends every request at once and records each result as it arrives.
        /// </summary>
        private static IEnumerator Download(List<string> imagePaths, Action onComplete)
        {
            List<UnityWebRequest> requests = new List<UnityWebRequest>();
            List<UnityWebRequestAsyncOperation> operations = new List<UnityWebRequestAsyncOperation>();
            for (int i = 0; i < imagePaths.Count; i++)
            {
                UnityWebRequest request = UnityWebRequest.Get(GetImageUrl(imagePaths[i]));
                request.downloadHandler = new DownloadHandlerTexture(true);
                requests.Add(request);
                operations.Add(request.SendWebRequest());
            }

            for (int i = 0; i < requests.Count; i++)
            {
                yield return operations[i];

                using (UnityWebRequest request = requests[i])
                {
                    Texture2D image = string.IsNullOrEmpty(request.error) ? ((DownloadHandlerTexture)request.downloadHandler).texture : null;
                    if (image != null)
                    {
                        s_ImageData[imagePaths[i]] = new CrossPromoImageData(eDownloadResult.SUCCESS, ResampleToButton(image));
                    }
                    else
                    {
                        TelraTia.Debug.LogWarningFormat(DEBUG_TAG, "Image '{0}' could not be downloaded from {1}: {2}", imagePaths[i], request.url, request.error);
                        s_ImageData[imagePaths[i]] = new CrossPromoImageData(eDownloadResult.FAILED, null);
                    }
                }
            }

            if (onComplete != null)
            {
                onComplete();
            }
        }

        private static string GetImageUrl(string imagePath)
        {
            if (imagePath.Contains(URL_SCHEME_SEPARATOR))
            {
                return imagePath;
            }

            return ImageBaseUrl + imagePath;
        }

        /// <summary>
        /// The image at the tray buttons' resolution; an image already at that size is kept.
        /// </summary>
        private static Texture2D ResampleToButton(Texture2D image)
        {
            Vector3 resolution = CrossPromoItem.GetButtonResolution();
            if (image.width == (int)resolution.x && image.height == (int)resolution.y)
            {
                return image;
            }
            return BicubicFiltering.SampleBicubic(image, resolution);
        }

        #endregion
    }
}
