// Stand-in for UnityEngine.Application, RuntimePlatform, NetworkReachability and SystemLanguage (Unity engine API): paths, version, platform facts, OpenURL, Quit and log events.
using System;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXEditor = 0,
        OSXPlayer = 1,
        WindowsPlayer = 2,
        WindowsEditor = 7,
        IPhonePlayer = 8,
        Android = 11,
        LinuxPlayer = 13,
        LinuxEditor = 16,
        WebGLPlayer = 17
    }

    public enum NetworkReachability
    {
        NotReachable = 0,
        ReachableViaCarrierDataNetwork = 1,
        ReachableViaLocalAreaNetwork = 2
    }

    public enum SystemLanguage
    {
        Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian,
        Faroese, Finnish, French, German, Greek, Hebrew, Hungarian, Icelandic, Indonesian, Italian, Japanese, Korean,
        Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian,
        Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event LogCallback logMessageReceived;
        public static event LogCallback logMessageReceivedThreaded;

        internal static bool HasLogListeners { get { return logMessageReceived != null || logMessageReceivedThreaded != null; } }

        internal static void RaiseLog(string condition, string stackTrace, LogType type)
        {
            LogCallback threaded = logMessageReceivedThreaded;
            if (threaded != null) threaded(condition, stackTrace, type);
            LogCallback main = logMessageReceived;
            if (main != null) main(condition, stackTrace, type);
        }

        /// <summary>From UNITY_PERSISTENT_DATA_PATH, else "data" in the current directory; created when first asked for.</summary>
        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(path)) path = Path.Combine(Directory.GetCurrentDirectory(), "data");
                Directory.CreateDirectory(path);
                return path;
            }
        }

        public static string dataPath { get { return AppContext.BaseDirectory.TrimEnd('/', '\\'); } }

        public static string version
        {
            get
            {
                string v = Environment.GetEnvironmentVariable("UNITY_APP_VERSION");
                return string.IsNullOrEmpty(v) ? "1.0.0" : v;
            }
        }

        /// <summary>
        /// Fixed values here; Unity reports the real platform, isEditor true in the Editor,
        /// isPlaying false outside Play mode, and the device's current network state and language.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
        public static bool isEditor { get { return false; } }
        public static bool isPlaying { get { return true; } }
        public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }
        public static SystemLanguage systemLanguage { get { return SystemLanguage.English; } }

        /// <summary>
        /// Only prints the URL; Unity opens it in the system's default handler.
        /// </summary>
        public static void OpenURL(string url) { Console.Out.WriteLine("[OpenURL] " + url); }

        /// <summary>Sets EngineLoop.QuitRequested and sends OnApplicationQuit to every behaviour.</summary>
        public static void Quit() { Quit(0); }

        /// <summary>
        /// The exit code is ignored and the process is not ended, unlike Unity's player.
        /// </summary>
        public static void Quit(int exitCode)
        {
            if (EngineLoop.QuitRequested) return;
            EngineLoop.QuitRequested = true;
            Engine.SendToAll("OnApplicationQuit", null);
        }
    }
}
