// Stand-in for the Unity engine's device information: the screen (1920 x 1080 until SetResolution),
// the system (fixed values for the console player), the language enum and the engine's exception.
// Also declares the namespaces UnityEngine.UI and UnityEngine.SceneManagement, which scripts import
// without using anything from them.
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
        public static string deviceUniqueIdentifier => "console-device-0001";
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
