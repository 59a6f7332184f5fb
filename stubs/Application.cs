// Stand-in for Unity's UnityEngine.Application, SystemInfo, Screen and Input, with the enums they
// use (RuntimePlatform, SystemLanguage, NetworkReachability, ScreenOrientation, KeyCode).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16
    }

    public enum SystemLanguage
    {
        Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian, Faroese, Finnish,
        French, German, Greek, Hebrew, Hungarian, Icelandic, Indonesian, Italian, Japanese, Korean, Latvian, Lithuanian, Norwegian,
        Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian, Spanish, Swedish, Thai, Turkish, Ukrainian,
        Vietnamese, ChineseSimplified, ChineseTraditional, Unknown
    }

    public enum NetworkReachability
    {
        NotReachable = 0, ReachableViaCarrierDataNetwork = 1, ReachableViaLocalAreaNetwork = 2
    }

    public enum ScreenOrientation
    {
        Unknown = 0, Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, LandscapeRight = 4, AutoRotation = 5
    }

    public static class Application
    {
        // ISO 639-1 codes in SystemLanguage order ("zh" is handled apart).
        private const string k_Codes = "af ar eu be bg ca -- cs da nl en et fo fi fr de el he hu is id it ja ko lv lt no pl pt ro ru sh sk sl es sv th tr uk vi";
        private static SystemLanguage? s_Language;

        public static event Action quitting;

        public static string persistentDataPath => EngineLoop.PersistentDataPath;

        /// The folder that holds the Resources folder.
        public static string dataPath => Path.GetDirectoryName(Resources.RootPath.TrimEnd('/', '\\'));

        public static string temporaryCachePath => Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "boutique-game-cache")).FullName;

        public static string version { get; set; } = "1.0.0";
        public static string identifier { get; set; } = "com.norleria.boutique";
        public static bool isPlaying => true;
        public static bool isEditor => false;
        public static int targetFrameRate { get; set; } = -1;

        /// Settable in the stand-in (read-only in Unity).
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.LinuxPlayer;

        /// Settable in the stand-in.
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;

        /// Settable in the stand-in; by default the language of the current UI culture, English otherwise.
        public static SystemLanguage systemLanguage
        {
            get
            {
                if (s_Language.HasValue)
                {
                    return s_Language.Value;
                }
                CultureInfo culture = CultureInfo.CurrentUICulture;
                string code = culture.TwoLetterISOLanguageName;
                if (code == "zh")
                {
                    string n = culture.Name.ToLowerInvariant();
                    return n.Contains("hant") || n.EndsWith("tw") || n.EndsWith("hk") ? SystemLanguage.ChineseTraditional : SystemLanguage.ChineseSimplified;
                }
                code = code == "nb" || code == "nn" ? "no" : code == "hr" || code == "sr" || code == "bs" ? "sh" : code;
                int i = code.Length == 2 ? k_Codes.IndexOf(code, StringComparison.Ordinal) : -1;
                return i >= 0 && i % 3 == 0 ? (SystemLanguage)(i / 3) : SystemLanguage.English;
            }
            set => s_Language = value;
        }

        /// Stand-in only: the last URL passed to OpenURL.
        public static string LastOpenedUrl { get; set; }

        /// Stand-in only: set once Quit has been called.
        public static bool QuitRequested { get; set; }

        public static void OpenURL(string url) => LastOpenedUrl = url;

        public static void Quit()
        {
            QuitRequested = true;
            quitting?.Invoke();
        }
    }

    public static class SystemInfo
    {
        /// A stable id for this machine.
        public static string deviceUniqueIdentifier => new Guid(System.Security.Cryptography.MD5.HashData(System.Text.Encoding.UTF8.GetBytes(Environment.MachineName))).ToString("N");

        public static string deviceModel { get; set; } = "Stand-in Device";
        public static string deviceName => Environment.MachineName;
        public static string operatingSystem => System.Runtime.InteropServices.RuntimeInformation.OSDescription;
    }

    /// Width, height and dpi are settable in the stand-in.
    public static class Screen
    {
        public static int width { get; set; } = 1080;
        public static int height { get; set; } = 1920;
        public static float dpi { get; set; } = 420f;
        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.Portrait;
    }

    public static class Input
    {
        private static readonly HashSet<KeyCode> s_Down = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> s_Up = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> s_Held = new HashSet<KeyCode>();

        /// Stand-in only: GetKeyDown(key) answers true until the end of the current (or next) frame.
        public static void SimulateKeyDown(KeyCode key) => s_Down.Add(key);

        /// Stand-in only: GetKeyUp(key) answers true until the end of the current (or next) frame.
        public static void SimulateKeyUp(KeyCode key) => s_Up.Add(key);

        /// Stand-in only: GetKey(key) answers true while held.
        public static void SimulateKeyHeld(KeyCode key, bool held) => _ = held ? s_Held.Add(key) : s_Held.Remove(key);

        internal static void EndFrame()
        {
            s_Down.Clear();
            s_Up.Clear();
        }

        internal static void Reset()
        {
            EndFrame();
            s_Held.Clear();
            mousePosition = Vector3.zero;
        }

        public static bool GetKey(KeyCode key) => s_Held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => s_Down.Contains(key);
        public static bool GetKeyUp(KeyCode key) => s_Up.Contains(key);
        public static bool GetMouseButton(int button) => false;
        public static bool GetMouseButtonDown(int button) => false;
        public static bool GetMouseButtonUp(int button) => false;

        /// Settable in the stand-in.
        public static Vector3 mousePosition { get; set; }

        public static int touchCount => 0;
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Delete = 127, UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276, Menu = 319, Mouse0 = 323, Mouse1 = 324
    }
}
