// Stand-in for the Unity engine's input. The player's console touches the screen through
// Input.Touch: for the next frame one touch has Began there and mouse button 0 went down there.
// The gyroscope of a device lying still.
namespace UnityEngine
{
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public TouchPhase phase { get; internal set; }
        public Vector2 position { get; internal set; }
    }

    public class Gyroscope
    {
        public Quaternion attitude => Quaternion.identity;
        public bool enabled { get; set; }
    }

    public static class Input
    {
        static bool down;
        static Vector2 touchPosition;

        public static Vector3 mousePosition { get; private set; }
        public static Gyroscope gyro { get; } = new Gyroscope();

        public static bool GetMouseButtonDown(int button) => button == 0 && down;

        public static int touchCount => down ? 1 : 0;
        public static Touch GetTouch(int index) => new Touch { phase = TouchPhase.Began, position = touchPosition };

        internal static void Touch(Vector2 screenPos)
        {
            touchPosition = screenPos;
            mousePosition = screenPos;
            down = true;
        }

        // Called by the player at the end of every frame.
        internal static void EndFrame()
        {
            down = false;
        }
    }
}
