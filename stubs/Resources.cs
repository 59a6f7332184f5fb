// Stand-in for Unity's UnityEngine.Resources, TextAsset and ResourceRequest: loads data files
// from a Resources folder on disk (text as TextAsset, ScriptableObject assets from JSON, images
// as textures) and hands out blank placeholders for missing art.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        private readonly byte[] m_Bytes;
        private string m_Text;

        public TextAsset() : this("")
        {
        }

        public TextAsset(string text)
        {
            m_Text = text ?? "";
            m_Bytes = Encoding.UTF8.GetBytes(m_Text);
        }

        internal TextAsset(byte[] bytes)
        {
            m_Bytes = bytes;
        }

        public string text
        {
            get
            {
                if (m_Text == null)
                {
                    // Decodes like a text reader: a UTF-8 byte order mark is dropped.
                    using (var reader = new StreamReader(new MemoryStream(m_Bytes), Encoding.UTF8, true))
                    {
                        m_Text = reader.ReadToEnd();
                    }
                }
                return m_Text;
            }
        }

        public byte[] bytes => m_Bytes;

        public long dataSize => m_Bytes.LongLength;

        public override string ToString() => text;
    }

    public class ResourceRequest : AsyncOperation
    {
        internal Object m_Asset;

        public Object asset => m_Asset;
    }

    public static class Resources
    {
        private const string k_Text = " .txt .xml .json .csv .bytes .html .yaml .asset ";
        private const string k_Images = " .png .jpg .jpeg .tga .psd ";
        private static readonly Dictionary<string, List<Object>> s_Cache = new Dictionary<string, List<Object>>(StringComparer.OrdinalIgnoreCase);
        private static readonly HashSet<string> s_Loading = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        private static string s_RootPath;

        /// Stand-in only: the folder that plays the Resources folder (default: Resources beside the program).
        public static string RootPath
        {
            get => s_RootPath ?? Path.Combine(AppContext.BaseDirectory, "Resources");
            set => s_RootPath = value;
        }

        /// Stand-in only: Load(path) gives this object from now on, as an asset saved at that path
        /// would be (prefabs are not written, so a test builds one and puts it here). Reset forgets it.
        public static void Add(string path, Object asset)
        {
            path = path.Replace('\\', '/').Trim('/');
            List<Object> cached;
            if (!s_Cache.TryGetValue(path, out cached))
            {
                cached = s_Cache[path] = new List<Object>();
            }
            cached.Add(asset);
        }

        internal static void ClearCache() => s_Cache.Clear();

        internal static void Forget(Object obj)
        {
            List<Object> list;
            if (obj.m_ResourcePath != null && s_Cache.TryGetValue(obj.m_ResourcePath, out list))
            {
                list.Remove(obj);
            }
        }

        public static Object Load(string path) => Load(path, typeof(Object));
        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));

        /// Loads path.* under RootPath once per path and type; null when missing, except art (see Placeholder).
        public static Object Load(string path, Type systemTypeInstance)
        {
            path = path?.Replace('\\', '/').Trim('/');
            List<Object> cached;
            if (path == null || !s_Cache.TryGetValue(path, out cached))
            {
                cached = path == null ? null : s_Cache[path] = new List<Object>();
            }
            Object asset = cached?.Find(o => !o.m_Destroyed && systemTypeInstance.IsInstanceOfType(o));
            // A reference cycle between JSON assets ends in null instead of recursing.
            if (asset != null || path == null || !s_Loading.Add(path))
            {
                return asset;
            }
            try
            {
                asset = Create(path, systemTypeInstance);
            }
            finally
            {
                s_Loading.Remove(path);
            }
            if (asset != null)
            {
                asset.m_ResourcePath = path;
                cached.Add(asset);
            }
            return asset;
        }

        public static T[] LoadAll<T>(string path) where T : Object => Array.ConvertAll(LoadAll(path, typeof(T)), o => (T)o);

        /// Every asset of the type directly in the folder at path.
        public static Object[] LoadAll(string path, Type systemTypeInstance)
        {
            path = (path ?? "").Replace('\\', '/').Trim('/');
            string dir = ResolveDirectory(path);
            var names = new SortedSet<string>(StringComparer.Ordinal);
            foreach (string file in dir != null ? Directory.GetFiles(dir) : new string[0])
            {
                names.Add(Path.GetFileNameWithoutExtension(file));
            }
            var result = new List<Object>();
            foreach (string n in names)
            {
                result.Add(Load(path.Length == 0 ? n : path + "/" + n, systemTypeInstance));
            }
            result.RemoveAll(o => o == null);
            return result.ToArray();
        }

        public static ResourceRequest LoadAsync(string path) => LoadAsync(path, typeof(Object));
        public static ResourceRequest LoadAsync<T>(string path) where T : Object => LoadAsync(path, typeof(T));

        /// The asset is loaded when the request completes, at the start of the next frame.
        public static ResourceRequest LoadAsync(string path, Type type)
        {
            var request = new ResourceRequest();
            EngineLoop.Enqueue(request, () => request.m_Asset = Load(path, type));
            return request;
        }

        public static void UnloadAsset(Object assetToUnload) => Forget(assetToUnload);

        /// Nothing is freed; the operation completes at the start of the next frame.
        public static AsyncOperation UnloadUnusedAssets()
        {
            var op = new AsyncOperation();
            EngineLoop.Enqueue(op, null);
            return op;
        }

        // Resolves a folder under the root, matching names without regard to case.
        private static string ResolveDirectory(string relative)
        {
            string dir = Directory.Exists(RootPath) ? RootPath : null;
            foreach (string part in relative.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries))
            {
                dir = dir == null ? null : Array.Find(Directory.GetDirectories(dir), d => string.Equals(Path.GetFileName(d), part, StringComparison.OrdinalIgnoreCase));
            }
            return dir;
        }

        // The first file named path.* with one of the extensions.
        private static string FindFile(string path, string extensions)
        {
            int slash = path.LastIndexOf('/');
            string dir = ResolveDirectory(slash < 0 ? "" : path.Substring(0, slash));
            string name = path.Substring(slash + 1);
            string[] files = dir != null ? Directory.GetFiles(dir) : new string[0];
            Array.Sort(files, StringComparer.Ordinal);
            return Array.Find(files, f => string.Equals(Path.GetFileNameWithoutExtension(f), name, StringComparison.OrdinalIgnoreCase)
                && extensions.Contains(" " + Path.GetExtension(f).ToLowerInvariant() + " "));
        }

        private static Object Create(string path, Type type)
        {
            string name = path.Substring(path.LastIndexOf('/') + 1);
            string text = FindFile(path, k_Text);
            string image = FindFile(path, k_Images);
            Object asset = null;
            if (typeof(ScriptableObject).IsAssignableFrom(type))
            {
                asset = text != null ? CreateScriptableObject(File.ReadAllText(text), type, path, true) : null;
            }
            else if (text != null && type.IsAssignableFrom(typeof(TextAsset)))
            {
                byte[] bytes = File.ReadAllBytes(text);
                // Untyped loads of JSON naming an "m_Script" class give that ScriptableObject.
                if (type != typeof(TextAsset) && (text.EndsWith(".json") || text.EndsWith(".asset")))
                {
                    asset = CreateScriptableObject(Encoding.UTF8.GetString(bytes), typeof(ScriptableObject), path, false);
                }
                asset = asset ?? new TextAsset(bytes);
            }
            else if (image != null && (type.IsAssignableFrom(typeof(Texture2D)) || type == typeof(Sprite)))
            {
                var texture = new Texture2D(2, 2) { name = name };
                texture.ReadSizeFromFile(image);
                asset = type == typeof(Sprite) ? Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f)) : (Object)texture;
            }
            asset = asset ?? Placeholder(type);
            if (asset != null)
            {
                asset.name = name;
            }
            return asset;
        }

        // Blank stand-ins for art that does not exist here; null for any other type.
        private static Object Placeholder(Type type)
        {
            if (type == typeof(Texture) || type == typeof(Texture2D) || type == typeof(Sprite))
            {
                var texture = new Texture2D(64, 64);
                return type == typeof(Sprite) ? Sprite.Create(texture, new Rect(0, 0, 64, 64), new Vector2(0.5f, 0.5f)) : (Object)texture;
            }
            return type == typeof(Material) ? new Material(Shader.Find("Standard"))
                : type == typeof(AudioClip) ? new AudioClip()
                : type == typeof(Font) ? new Font()
                : type == typeof(Mesh) ? (Object)new Mesh() : null;
        }

        // A ScriptableObject from JSON: the requested type, or the class named by "m_Script".
        private static Object CreateScriptableObject(string json, Type requested, string path, bool required)
        {
            JObject data = null;
            try
            {
                data = JObject.Parse(json);
            }
            catch (Exception e)
            {
                if (required)
                {
                    Debug.LogError("Resources.Load: '" + path + "' is not a JSON asset: " + e.Message);
                }
            }
            JToken script = data?["m_Script"];
            Type named = script != null && script.Type == JTokenType.String ? Lifecycle.FindType((string)script) : null;
            Type type = named != null && requested.IsAssignableFrom(named) ? named : requested;
            if (data == null || type.IsAbstract || type == typeof(ScriptableObject))
            {
                if (required && data != null)
                {
                    Debug.LogError("Resources.Load: no ScriptableObject class for '" + path + "'.");
                }
                return null;
            }
            ScriptableObject so = ScriptableObject.CreateUnawakened(type);
            so.name = path.Substring(path.LastIndexOf('/') + 1);
            so.m_ResourcePath = path;
            JsonUtility.FromJsonOverwrite(json, so);
            ScriptableObject.Register(so);
            return so;
        }
    }
}
