// Stand-in for Unity's graphics assets and components: UnityEngine.Texture, Texture2D (pixels kept
// in memory, PNG encode/decode), RenderTexture, Sprite, Material, Shader, Font, Mesh, AudioClip,
// Renderer, Camera, and AnimationClip with its WrapMode. They hold the values code sets and reads back; nothing is drawn.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
    public enum TextureFormat
    {
        Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, RGB565 = 7, R16 = 9, DXT1 = 10, DXT5 = 12,
        RGBA4444 = 13, BGRA32 = 14, RGBAHalf = 17, RGBAFloat = 20, ETC_RGB4 = 34, ETC2_RGBA8 = 47, R8 = 63
    }

    public enum RenderTextureFormat
    {
        ARGB32 = 0, Depth = 1, ARGBHalf = 2, RGB565 = 4, ARGB4444 = 5, ARGB1555 = 6, Default = 7, DefaultHDR = 9, ARGBFloat = 11, R8 = 16
    }

    public enum FilterMode
    {
        Point = 0, Bilinear = 1, Trilinear = 2
    }

    public enum TextureWrapMode
    {
        Repeat = 0, Clamp = 1, Mirror = 2, MirrorOnce = 3
    }

    public enum CameraClearFlags
    {
        Skybox = 1, SolidColor = 2, Depth = 3, Nothing = 4
    }

    public enum FontStyle
    {
        Normal = 0, Bold = 1, Italic = 2, BoldAndItalic = 3
    }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
        public TextureWrapMode wrapMode { get; set; }
        public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
    }

    public sealed class Texture2D : Texture
    {
        private Color[] m_Pixels;

        public Texture2D(int width, int height)
            : this(width, height, TextureFormat.RGBA32, true)
        {
        }

        /// <summary>
        /// The linear flag is ignored here; in Unity it chooses linear rather than sRGB colour
        /// space for the texture data.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain, bool linear)
            : this(width, height, textureFormat, mipChain)
        {
        }

        /// <summary>
        /// mipChain is ignored and textureFormat is only stored: the pixels are always kept as one
        /// level of Color values, where Unity allocates a mipmap chain when mipChain is true and
        /// stores data in the given format.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            this.width = width;
            this.height = height;
            format = textureFormat;
        }

        public TextureFormat format { get; private set; }

        private Color[] Pixels => m_Pixels ?? (m_Pixels = new Color[width * height]);

        // Width and height from a PNG header, for image files loaded by Resources.
        internal void ReadSizeFromFile(string path)
        {
            var header = new byte[24];
            using (FileStream f = File.OpenRead(path))
            {
                if (f.Read(header, 0, 24) == 24 && header[1] == (byte)'P' && header[2] == (byte)'N')
                {
                    width = ReadInt(header, 16);
                    height = ReadInt(header, 20);
                }
            }
        }

        private static int Wrap(int v, int size, bool repeat) => repeat ? ((v % size) + size) % size : Math.Max(0, Math.Min(size - 1, v));

        public Color GetPixel(int x, int y)
        {
            bool repeat = wrapMode == TextureWrapMode.Repeat;
            return width == 0 || height == 0 ? Color.clear : Pixels[Wrap(y, height, repeat) * width + Wrap(x, width, repeat)];
        }

        public Color GetPixelBilinear(float u, float v)
        {
            float x = u * width - 0.5f;
            float y = v * height - 0.5f;
            int x0 = (int)Math.Floor(x);
            int y0 = (int)Math.Floor(y);
            Color bottom = Color.LerpUnclamped(GetPixel(x0, y0), GetPixel(x0 + 1, y0), x - x0);
            Color top = Color.LerpUnclamped(GetPixel(x0, y0 + 1), GetPixel(x0 + 1, y0 + 1), x - x0);
            return Color.LerpUnclamped(bottom, top, y - y0);
        }

        public void SetPixel(int x, int y, Color color)
        {
            if (x >= 0 && y >= 0 && x < width && y < height)
            {
                Pixels[y * width + x] = color;
            }
        }

        public Color[] GetPixels() => (Color[])Pixels.Clone();
        public void SetPixels(Color[] colors) => Array.Copy(colors, Pixels, Math.Min(colors.Length, Pixels.Length));
        public Color32[] GetPixels32() => Array.ConvertAll(Pixels, c => (Color32)c);
        public void SetPixels32(Color32[] colors) => SetPixels(Array.ConvertAll(colors, c => (Color)c));

        public void Apply()
        {
        }

        /// <summary>
        /// Both Apply overloads do nothing and the pixels stay readable, unlike Unity, where Apply
        /// uploads the pixels to the GPU and makeNoLongerReadable set to true frees the CPU copy so
        /// later GetPixels calls throw.
        /// </summary>
        public void Apply(bool updateMipmaps, bool makeNoLongerReadable = false)
        {
        }

        // Copies from RenderTexture.active; render textures hold no drawing, so the area clears.
        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps = true)
        {
            for (int j = 0; j < (int)source.height; j++)
            {
                for (int i = 0; i < (int)source.width; i++)
                {
                    SetPixel(destX + i, destY + j, Color.clear);
                }
            }
        }

        #region PNG

        private static int ReadInt(byte[] b, int i) => (b[i] << 24) | (b[i + 1] << 16) | (b[i + 2] << 8) | b[i + 3];

        private static void WriteChunk(Stream s, string type, byte[] data)
        {
            var body = new byte[4 + data.Length];
            System.Text.Encoding.ASCII.GetBytes(type, 0, 4, body, 0);
            data.CopyTo(body, 4);
            uint crc = 0xFFFFFFFFu;
            foreach (byte b in body)
            {
                crc ^= b;
                for (int k = 0; k < 8; k++)
                {
                    crc = (crc & 1) != 0 ? 0xEDB88320u ^ (crc >> 1) : crc >> 1;
                }
            }
            WriteUInt(s, (uint)data.Length);
            s.Write(body, 0, body.Length);
            WriteUInt(s, ~crc);
        }

        private static void WriteUInt(Stream s, uint v) => s.Write(new[] { (byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v }, 0, 4);

        /// A real 8-bit RGBA PNG of the pixels (row 0 of the texture is the bottom row).
        public byte[] EncodeToPNG()
        {
            var output = new MemoryStream();
            output.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A }, 0, 8);
            byte[] header = { (byte)(width >> 24), (byte)(width >> 16), (byte)(width >> 8), (byte)width,
                (byte)(height >> 24), (byte)(height >> 16), (byte)(height >> 8), (byte)height, 8, 6, 0, 0, 0 };
            WriteChunk(output, "IHDR", header);
            var raw = new MemoryStream();
            using (var z = new ZLibStream(raw, CompressionLevel.Fastest, true))
            {
                var row = new byte[1 + width * 4];
                for (int y = height - 1; y >= 0; y--)
                {
                    for (int x = 0; x < width; x++)
                    {
                        Color32 c = Pixels[y * width + x];
                        row[1 + x * 4] = c.r;
                        row[2 + x * 4] = c.g;
                        row[3 + x * 4] = c.b;
                        row[4 + x * 4] = c.a;
                    }
                    z.Write(row, 0, row.Length);
                }
            }
            WriteChunk(output, "IDAT", raw.ToArray());
            WriteChunk(output, "IEND", new byte[0]);
            return output.ToArray();
        }

        /// Decodes an 8-bit grey, RGB or RGBA PNG that is not interlaced; false for anything else.
        public bool LoadImage(byte[] data, bool markNonReadable = false)
        {
            // markNonReadable is ignored here, so the decoded pixels always stay readable.
            try
            {
                if (data == null || data.Length < 33 || data[1] != (byte)'P' || data[24] != 8 || data[28] != 0)
                {
                    return false;
                }
                int w = ReadInt(data, 16);
                int h = ReadInt(data, 20);
                int channels = data[25] == 0 ? 1 : data[25] == 2 ? 3 : data[25] == 6 ? 4 : 0;
                if (channels == 0)
                {
                    return false;
                }
                var idat = new MemoryStream();
                for (int pos = 8; pos + 8 <= data.Length; pos += ReadInt(data, pos) + 12)
                {
                    if (data[pos + 4] == 'I' && data[pos + 5] == 'D' && data[pos + 6] == 'A' && data[pos + 7] == 'T')
                    {
                        idat.Write(data, pos + 8, ReadInt(data, pos));
                    }
                }
                int stride = w * channels;
                var raw = new byte[h * (stride + 1)];
                idat.Position = 0;
                using (var z = new ZLibStream(idat, CompressionMode.Decompress))
                {
                    int read = 0;
                    int n;
                    while (read < raw.Length && (n = z.Read(raw, read, raw.Length - read)) > 0)
                    {
                        read += n;
                    }
                }
                var pixels = new Color[w * h];
                for (int r = 0; r < h; r++)
                {
                    int row = r * (stride + 1) + 1;
                    int filter = raw[row - 1];
                    for (int i = 0; i < stride; i++)
                    {
                        int a = i >= channels ? raw[row + i - channels] : 0;
                        int b = r > 0 ? raw[row + i - stride - 1] : 0;
                        int c = i >= channels && r > 0 ? raw[row + i - channels - stride - 1] : 0;
                        int p = a + b - c;
                        int paeth = Math.Abs(p - a) <= Math.Abs(p - b) && Math.Abs(p - a) <= Math.Abs(p - c) ? a : Math.Abs(p - b) <= Math.Abs(p - c) ? b : c;
                        int add = filter == 1 ? a : filter == 2 ? b : filter == 3 ? (a + b) / 2 : filter == 4 ? paeth : 0;
                        raw[row + i] = (byte)(raw[row + i] + add);
                    }
                    for (int x = 0; x < w; x++)
                    {
                        int i = row + x * channels;
                        pixels[(h - 1 - r) * w + x] = channels == 1 ? new Color32(raw[i], raw[i], raw[i], 255)
                            : new Color32(raw[i], raw[i + 1], raw[i + 2], channels == 4 ? raw[i + 3] : (byte)255);
                    }
                }
                width = w;
                height = h;
                m_Pixels = pixels;
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        #endregion
    }

    public class RenderTexture : Texture
    {
        private bool m_Created;

        public RenderTexture(int width, int height, int depth)
            : this(width, height, depth, RenderTextureFormat.Default)
        {
        }

        public RenderTexture(int width, int height, int depth, RenderTextureFormat format)
        {
            this.width = width;
            this.height = height;
            this.depth = depth;
            this.format = format;
        }

        public static RenderTexture active { get; set; }
        public int depth { get; set; }
        public RenderTextureFormat format { get; set; }
        public int antiAliasing { get; set; } = 1;
        public bool useMipMap { get; set; }

        public bool Create() => m_Created = true;
        public void Release() => m_Created = false;
        public bool IsCreated() => m_Created;

        /// <summary>
        /// Each call makes a new render texture, unlike Unity, which pools temporary render
        /// textures and may return one released earlier; ReleaseTemporary here only marks it as not
        /// created.
        /// </summary>
        public static RenderTexture GetTemporary(int width, int height, int depthBuffer = 0, RenderTextureFormat format = RenderTextureFormat.Default, int antiAliasing = 1)
        {
            var rt = new RenderTexture(width, height, depthBuffer, format) { antiAliasing = antiAliasing };
            rt.Create();
            return rt;
        }

        public static void ReleaseTemporary(RenderTexture temp) => temp?.Release();
    }

    public sealed class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Rect textureRect => rect;
        public Vector2 pivot { get; private set; }
        public float pixelsPerUnit { get; private set; }
        public Bounds bounds => new Bounds(new Vector3(rect.width / 2f - pivot.x, rect.height / 2f - pivot.y) / pixelsPerUnit, new Vector3(rect.width, rect.height) / pixelsPerUnit);

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f) => new Sprite
        {
            texture = texture,
            rect = rect,
            pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height),
            pixelsPerUnit = pixelsPerUnit,
            name = texture != null ? texture.name : ""
        };
    }

    public sealed class Shader : Object
    {
        private static readonly Dictionary<string, Shader> s_Shaders = new Dictionary<string, Shader>();

        /// <summary>
        /// Any name, even null, gives a cached shader here, unlike Unity, which returns null for a
        /// shader it cannot find, so a caller's null check never fires in this stub.
        /// </summary>
        public static Shader Find(string name)
        {
            Shader s;
            if (!s_Shaders.TryGetValue(name ?? "", out s))
            {
                s = s_Shaders[name ?? ""] = new Shader { name = name };
            }
            return s;
        }

        /// <summary>
        /// Always true here; in Unity it is false when the shader cannot run on the current
        /// hardware.
        /// </summary>
        public bool isSupported => true;
    }

    public class Material : Object
    {
        private readonly Dictionary<string, object> m_Properties = new Dictionary<string, object>();
        private readonly HashSet<string> m_Keywords = new HashSet<string>();

        public Material(Shader shader)
        {
            this.shader = shader;
            name = shader != null ? shader.name : "";
        }

        public Material(Material source)
        {
            CopyPropertiesFromMaterial(source);
            shader = source.shader;
            renderQueue = source.renderQueue;
            name = source.name;
        }

        public Shader shader { get; set; }
        public int renderQueue { get; set; } = -1;
        public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
        public Texture mainTexture { get => GetTexture("_MainTex"); set => SetTexture("_MainTex", value); }
        public Vector2 mainTextureOffset { get => GetTextureOffset("_MainTex"); set => SetTextureOffset("_MainTex", value); }
        public Vector2 mainTextureScale { get => GetTextureScale("_MainTex"); set => SetTextureScale("_MainTex", value); }

        private T Get<T>(string key, T fallback)
        {
            object v;
            return m_Properties.TryGetValue(key, out v) && v is T ? (T)v : fallback;
        }

        /// Any shader of the stand-in has every property.
        public bool HasProperty(string name) => true;
        public void SetFloat(string name, float value) => m_Properties[name] = value;
        public float GetFloat(string name) => Get(name, 0f);
        public void SetInt(string name, int value) => SetFloat(name, value);
        public int GetInt(string name) => (int)GetFloat(name);
        public void SetColor(string name, Color value) => m_Properties[name] = value;
        public Color GetColor(string name) => Get(name, name == "_Color" ? Color.white : Color.clear);
        public void SetVector(string name, Vector4 value) => m_Properties[name] = value;
        public Vector4 GetVector(string name) => Get(name, Vector4.zero);
        public void SetMatrix(string name, Matrix4x4 value) => m_Properties[name] = value;
        public void SetTexture(string name, Texture value) => m_Properties[name] = value;
        public Texture GetTexture(string name) => Get<Texture>(name, null);
        public void SetTextureOffset(string name, Vector2 value) => m_Properties[name + "_ST.offset"] = value;
        public Vector2 GetTextureOffset(string name) => Get(name + "_ST.offset", Vector2.zero);
        public void SetTextureScale(string name, Vector2 value) => m_Properties[name + "_ST.scale"] = value;
        public Vector2 GetTextureScale(string name) => Get(name + "_ST.scale", Vector2.one);
        public void EnableKeyword(string keyword) => m_Keywords.Add(keyword);
        public void DisableKeyword(string keyword) => m_Keywords.Remove(keyword);
        public bool IsKeywordEnabled(string keyword) => m_Keywords.Contains(keyword);

        public void CopyPropertiesFromMaterial(Material mat)
        {
            foreach (KeyValuePair<string, object> p in mat.m_Properties)
            {
                m_Properties[p.Key] = p.Value;
            }
            m_Keywords.Clear();
            m_Keywords.UnionWith(mat.m_Keywords);
        }
    }

    public struct CharacterInfo
    {
        public int index;
        public int size;
        public FontStyle style;
        public int advance;
        public int glyphWidth;
        public int glyphHeight;
    }

    public sealed class Font : Object
    {
        public int fontSize { get; set; } = 16;
        /// Every glyph of the stand-in font is half as wide as the font size (a space a third).
        public bool GetCharacterInfo(char ch, out CharacterInfo info, int size = 0, FontStyle style = FontStyle.Normal)
        {
            // Always returns true with made-up metrics, unlike Unity, which returns false for a
            // character that is not yet in the font's texture.
            int s = size > 0 ? size : fontSize;
            int w = ch == ' ' ? s / 3 : s / 2;
            info = new CharacterInfo { index = ch, size = s, style = style, advance = w, glyphWidth = w, glyphHeight = s };
            return true;
        }
    }

    public sealed class Mesh : Object
    {
        public Vector3[] vertices { get; set; } = new Vector3[0];
        public int[] triangles { get; set; } = new int[0];
        public Vector2[] uv { get; set; } = new Vector2[0];
        public Vector2[] uv2 { get; set; } = new Vector2[0];
        public Color[] colors { get; set; } = new Color[0];
        public Bounds bounds { get; set; }
        public int vertexCount => vertices.Length;
    }

    public enum WrapMode
    {
        Default,
        Once,
        Loop,
        PingPong,
        ClampForever,
    }

    /// An animation clip: its name and length in seconds.
    public class AnimationClip : Object
    {
        public float length { get; set; } = 1f;
    }

    public sealed class AudioClip : Object
    {
        /// <summary>
        /// Nothing in this stub sets samples, so every clip here has length 0, where a Unity clip
        /// reports the duration of its audio.
        /// </summary>
        public float length => frequency > 0 ? (float)samples / frequency : 0f;
        public int samples { get; private set; }
        public int channels { get; private set; } = 1;
        public int frequency { get; private set; } = 44100;
    }

    public class Renderer : Component
    {
        private Material[] m_Materials = new Material[0];
        private bool m_Instanced;
        private Bounds? m_WorldBounds;

        public bool enabled { get; set; } = true;
        public bool isVisible => enabled && gameObject.activeInHierarchy;
        public int sortingOrder { get; set; }
        public string sortingLayerName { get; set; } = "Default";
        public int sortingLayerID { get; set; }

        /// Bounds in local space; a unit box unless set.
        public Bounds localBounds { get; set; } = new Bounds(Vector3.zero, Vector3.one);

        public Bounds bounds
        {
            get
            {
                Vector3 s = transform.lossyScale;
                var size = Vector3.Scale(new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z)), localBounds.size);
                return m_WorldBounds ?? new Bounds(transform.TransformPoint(localBounds.center), size);
            }
            set => m_WorldBounds = value;
        }

        public Material sharedMaterial { get => m_Materials.Length > 0 ? m_Materials[0] : null; set => sharedMaterials = new[] { value }; }

        public Material[] sharedMaterials
        {
            get => (Material[])m_Materials.Clone();
            set
            {
                m_Materials = value != null ? (Material[])value.Clone() : new Material[0];
                m_Instanced = false;
            }
        }

        /// The renderer's own copy of its materials, made on first use as Unity does.
        public Material material
        {
            get => materials.Length > 0 ? m_Materials[0] : null;
            set => materials = new[] { value };
        }

        public Material[] materials
        {
            get
            {
                for (int i = 0; i < m_Materials.Length && !m_Instanced; i++)
                {
                    if (m_Materials[i] != null)
                    {
                        m_Materials[i] = new Material(m_Materials[i]) { name = m_Materials[i].name + " (Instance)" };
                    }
                }
                m_Instanced = true;
                return (Material[])m_Materials.Clone();
            }
            set
            {
                m_Materials = value != null ? (Material[])value.Clone() : new Material[0];
                m_Instanced = true;
            }
        }
    }

    public class Camera : Behaviour
    {
        private float? m_Aspect;

        /// The first enabled camera tagged MainCamera on an active GameObject.
        public static Camera main => Array.Find(FindObjectsOfType<Camera>(), c => c.enabled && c.CompareTag("MainCamera"));

        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5f;
        public float fieldOfView { get; set; } = 60f;
        public float depth { get; set; }
        public int cullingMask { get; set; } = -1;
        public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
        public Color backgroundColor { get; set; }
        public RenderTexture targetTexture { get; set; }
        public bool allowHDR { get; set; } = true;
        public bool allowMSAA { get; set; } = true;
        public int pixelWidth => targetTexture != null ? targetTexture.width : Screen.width;
        public int pixelHeight => targetTexture != null ? targetTexture.height : Screen.height;
        public float aspect { get => m_Aspect ?? (float)pixelWidth / Math.Max(1, pixelHeight); set => m_Aspect = value; }

        /// Stand-in only: how many times Render() was called (nothing is drawn).
        public int RenderCount { get; private set; }

        public void Render() => RenderCount++;

        public Shader replacementShader { get; private set; }
        public string replacementTag { get; private set; }

        public void SetReplacementShader(Shader shader, string replacementTag)
        {
            replacementShader = shader;
            this.replacementTag = replacementTag;
        }

        private float HalfHeight(float distance) => orthographic ? orthographicSize : Math.Abs(distance) * (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2f);

        // Viewport (0..1, z = distance along the view) to world, and back.
        public Vector3 ViewportToWorldPoint(Vector3 v)
        {
            float half = HalfHeight(v.z);
            return transform.position + transform.rotation * new Vector3((v.x - 0.5f) * 2f * half * aspect, (v.y - 0.5f) * 2f * half, v.z);
        }

        public Vector3 WorldToViewportPoint(Vector3 p)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (p - transform.position);
            float half = Math.Max(1e-6f, HalfHeight(local.z));
            return new Vector3(local.x / (2f * half * aspect) + 0.5f, local.y / (2f * half) + 0.5f, local.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 p) => ViewportToWorldPoint(new Vector3(p.x / pixelWidth, p.y / pixelHeight, p.z));

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 v = WorldToViewportPoint(p);
            return new Vector3(v.x * pixelWidth, v.y * pixelHeight, v.z);
        }
    }
}
