// Stand-in for Unity's UnityEngine.Networking.UnityWebRequest and its download handlers
// (DownloadHandlerBuffer, DownloadHandlerTexture). It reads file:// URLs and http:// URLs on the
// loopback address only; any other URL fails with an error, as an unreachable host does. A sent
// request completes at the start of the next frame.
using System;
using System.IO;
using System.Net.Http;

namespace UnityEngine.Networking
{
    public class DownloadHandler : IDisposable
    {
        private byte[] m_Data;

        public byte[] data => m_Data;

        /// Takes the received bytes; returns an error text when they can't be used, else null.
        internal virtual string Receive(byte[] bytes)
        {
            m_Data = bytes;
            return null;
        }

        public void Dispose()
        {
        }
    }

    public sealed class DownloadHandlerBuffer : DownloadHandler
    {
    }

    /// Decodes the received PNG into a texture; textures of the stand-in are always readable.
    public sealed class DownloadHandlerTexture : DownloadHandler
    {
        private Texture2D m_Texture;

        public DownloadHandlerTexture(bool readable)
        {
        }

        public Texture2D texture => m_Texture;

        internal override string Receive(byte[] bytes)
        {
            base.Receive(bytes);
            var decoded = new Texture2D(2, 2);
            if (!decoded.LoadImage(bytes))
            {
                return "Failed to decode the downloaded image";
            }
            m_Texture = decoded;
            return null;
        }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        public UnityWebRequest webRequest { get; internal set; }
    }

    public class UnityWebRequest : IDisposable
    {
        private static readonly HttpClient s_Http = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };

        /// A GET request whose body goes to a buffer handler unless another handler is set.
        public static UnityWebRequest Get(string uri) => new UnityWebRequest { url = uri, downloadHandler = new DownloadHandlerBuffer() };

        public string url { get; set; }
        public Uri uri => new Uri(url);
        public DownloadHandler downloadHandler { get; set; }
        public string error { get; private set; }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            var operation = new UnityWebRequestAsyncOperation { webRequest = this };
            EngineLoop.Enqueue(operation, Fetch);
            return operation;
        }

        // Reads the URL when the operation runs; failures become the request's error.
        private void Fetch()
        {
            try
            {
                Uri target;
                byte[] bytes = null;
                if (!Uri.TryCreate(url, UriKind.Absolute, out target))
                {
                    error = "Malformed URL";
                }
                else if (target.IsFile)
                {
                    bytes = File.Exists(target.LocalPath) ? File.ReadAllBytes(target.LocalPath) : null;
                    error = bytes == null ? "Cannot open file " + target.LocalPath : null;
                }
                else if (target.Scheme == Uri.UriSchemeHttp && target.IsLoopback)
                {
                    HttpResponseMessage response = s_Http.GetAsync(target).GetAwaiter().GetResult();
                    bytes = response.Content.ReadAsByteArrayAsync().GetAwaiter().GetResult();
                    error = response.IsSuccessStatusCode ? null : "HTTP/1.1 " + (int)response.StatusCode + " " + response.ReasonPhrase;
                }
                else
                {
                    error = "Cannot connect to destination host";
                }
                if (error == null && downloadHandler != null)
                {
                    error = downloadHandler.Receive(bytes);
                }
            }
            catch (Exception e) when (e is HttpRequestException || e is IOException || e is OperationCanceledException)
            {
                error = "Cannot connect to destination host";
            }
        }

        public void Dispose()
        {
            if (downloadHandler != null)
            {
                downloadHandler.Dispose();
            }
        }
    }
}
