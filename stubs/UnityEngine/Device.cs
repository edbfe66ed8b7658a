// Stand-in for the Unity engine's device information: the screen (1920 x 1080 until SetResolution),
// the system (the console player; a device id for each data folder), the language enum and the
// engine's exception. Also declares the namespaces UnityEngine.UI and UnityEngine.SceneManagement,
// which scripts import without using anything from them.
using System;

namespace UnityEngine
{
    public static class Screen
    {
        public static int width { get; private set; } = 1920;
        public static int height { get; private set; } = 1080;

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
        }
    }

    public static class SystemInfo
    {
        public static string operatingSystem => "Console Player";
        public static string deviceModel => "Console";
        // Made once for each data folder and kept there.
        public static string deviceUniqueIdentifier
        {
            get
            {
                string file = System.IO.Path.Combine(Application.persistentDataPath, "device-id");
                if (!System.IO.File.Exists(file)) System.IO.File.WriteAllText(file, Guid.NewGuid().ToString("N"));
                return System.IO.File.ReadAllText(file);
            }
        }
    }

    public enum SystemLanguage { English, Japanese, Korean, Unknown }

    public class UnityException : Exception
    {
        public UnityException() { }
        public UnityException(string message) : base(message) { }
    }
}

namespace UnityEngine.UI { internal class Placeholder { } }
namespace UnityEngine.SceneManagement { internal class Placeholder { } }
