// Stand-in for the Unity engine: Application (data folders on this machine, platform, Quit, OpenURL, log event).
using System;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11,
        LinuxPlayer = 13, LinuxEditor = 16, WebGLPlayer = 17
    }

    public enum SystemLanguage
    {
        Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian,
        Faroese, Finnish, French, German, Greek, Hebrew, Hugarian, Icelandic, Indonesian, Italian, Japanese, Korean,
        Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian,
        Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown,
        Hungarian = 18
    }

    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceived;
        public static event LogCallback logMessageReceivedThreaded;

        static readonly int mainThread = System.Threading.Thread.CurrentThread.ManagedThreadId;
        static bool quitRequested;

        internal static void RaiseLog(string text, string stack, LogType type)
        {
            logMessageReceivedThreaded?.Invoke(text, stack, type);
            if (System.Threading.Thread.CurrentThread.ManagedThreadId == mainThread) logMessageReceived?.Invoke(text, stack, type);
        }

        // UNITY_DATA_PATH overrides the data folder (default ~/.local/share/DalreZo); the cache lives in its "cache" subfolder.
        static string Dir(string path) { Directory.CreateDirectory(path); return path; }
        static string DataRoot
        {
            get
            {
                var env = Environment.GetEnvironmentVariable("UNITY_DATA_PATH");
                if (!string.IsNullOrEmpty(env)) return env;
                return Path.Combine(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".local/share"), "DalreZo");
            }
        }
        public static string persistentDataPath { get { return Dir(DataRoot); } }
        public static string temporaryCachePath { get { return Dir(Path.Combine(DataRoot, "cache")); } }
        public static string dataPath { get { return AppDomain.CurrentDomain.BaseDirectory.TrimEnd('/', '\\'); } }
        public static string streamingAssetsPath { get { return Path.Combine(dataPath, "StreamingAssets"); } }

        // UNITY_PLATFORM (e.g. "Android") overrides the platform; by default this is a Linux player.
        public static RuntimePlatform platform
        {
            get
            {
                RuntimePlatform p;
                return Enum.TryParse(Environment.GetEnvironmentVariable("UNITY_PLATFORM") ?? "", true, out p) ? p : RuntimePlatform.LinuxPlayer;
            }
        }
        public static bool isEditor { get { return false; } }
        public static bool isMobilePlatform { get { return platform == RuntimePlatform.Android || platform == RuntimePlatform.IPhonePlayer; } }
        public static string version { get { return Environment.GetEnvironmentVariable("UNITY_APP_VERSION") ?? "1.0.0"; } }
        public static string unityVersion { get { return "5.5.0f3"; } }
        public static int targetFrameRate { get; set; } = -1;
        public static bool runInBackground { get; set; }
        public static bool isPlaying { get { return true; } }
        /// <summary>
        /// This is fixed at the local-network value; Unity reports the device's actual connection
        /// state, including NotReachable.
        /// </summary>
        public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }

        public static SystemLanguage systemLanguage
        {
            get
            {
                // Only Japanese, Spanish or English can result, read from LANG; Unity reports
                // whatever language the device uses.
                var lang = Environment.GetEnvironmentVariable("LANG") ?? "";
                if (lang.StartsWith("ja")) return SystemLanguage.Japanese;
                if (lang.StartsWith("es")) return SystemLanguage.Spanish;
                return SystemLanguage.English;
            }
        }

        /// <summary>
        /// This only prints the address to standard output; Unity hands it to the system to open.
        /// </summary>
        public static void OpenURL(string url) { Console.Out.WriteLine("[OpenURL] " + url); }

        // Unity quits after the current frame; so does this stand-in.
        public static void Quit() { quitRequested = true; }

        internal static void EndFrame()
        {
            if (!quitRequested) return;
            EngineLoop.BroadcastAll("OnApplicationQuit", null);
            PlayerPrefs.Save();
            Console.Out.WriteLine("[Application] Quit");
            Console.Out.Flush();
            Environment.Exit(0);
        }
    }
}
