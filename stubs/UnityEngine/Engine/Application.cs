// Stand-in for the Unity engine's Application and Debug. Scenes load by name at the end of the
// frame; the data folder is a setting (GAME_DATA_DIR); the system language is the console's locale;
// OpenURL shows the address it would open.
// The engine log goes to standard error.
using System;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        public static string persistentDataPath
        {
            get
            {
                string dir = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
                if (string.IsNullOrEmpty(dir)) dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "card-battle-player");
                Directory.CreateDirectory(dir);
                return dir;
            }
        }
        // The console's locale (LANG, e.g. ko_KR.UTF-8) is the system's language.
        public static SystemLanguage systemLanguage
        {
            get
            {
                string lang = Environment.GetEnvironmentVariable("LANG") ?? "";
                return lang.StartsWith("ko") ? SystemLanguage.Korean : lang.StartsWith("ja") ? SystemLanguage.Japanese
                    : lang.StartsWith("en") ? SystemLanguage.English : SystemLanguage.Unknown;
            }
        }
        public static string bundleIdentifier { get { return "com.example.cardbattle"; } }

        public static void LoadLevel(string name) { Engine.LoadLevel(name, null); }
        public static AsyncOperation LoadLevelAsync(string name)
        {
            var op = new AsyncOperation();
            Engine.LoadLevel(name, op);
            return op;
        }
        public static void OpenURL(string url) { System.Console.Out.WriteLine("open url: " + url); }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.Error.WriteLine(message); }
        public static void LogWarning(object message) { Console.Error.WriteLine("Warning: " + message); }
        public static void LogError(object message) { Console.Error.WriteLine("Error: " + message); }
        public static void LogException(Exception e) { Console.Error.WriteLine("Exception: " + e); }
        public static void LogFormat(string format, params object[] args) { Log(string.Format(format, args)); }
    }
}
