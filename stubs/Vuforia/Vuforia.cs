// Stand-in for Vuforia, the AR camera (a device): it starts at once, and sees the printed card that
// the console holds up (`card <type> <key>`) until it is taken away (`card off`), across scenes. It
// recognises a card only among the loaded scene's image targets: a trackable carrying the game's
// ImgTargetInfo with that card's type and key.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Vuforia
{
    public class TrackableBehaviour : MonoBehaviour { }

    public class VuforiaBehaviour : MonoBehaviour
    {
        static VuforiaBehaviour instance;
        public static VuforiaBehaviour Instance
        {
            get
            {
                if (!instance) { var go = new GameObject("ARCamera"); DontDestroyOnLoad(go); instance = go.AddComponent<VuforiaBehaviour>(); }
                return instance;
            }
        }
        public void RegisterVuforiaStartedCallback(Action started) { started(); }
        public void UnregisterVuforiaStartedCallback(Action started) { }
        public void RegisterOnPauseCallback(Action<bool> paused) { }
        public void UnregisterOnPauseCallback(Action<bool> paused) { }
    }

    public class CameraDevice
    {
        public enum FocusMode { FOCUS_MODE_CONTINUOUSAUTO }
        public static CameraDevice Instance { get; } = new CameraDevice();
        public bool IsActive() { return true; }
        public bool SetFocusMode(FocusMode mode) { return true; }
    }

    public static class VuforiaUnity
    {
        public enum VuforiaHint { HINT_MAX_SIMULTANEOUS_IMAGE_TARGETS, HINT_MAX_SIMULTANEOUS_OBJECT_TARGETS }
        public static bool SetHint(VuforiaHint hint, int value) { return true; }
    }

    public class TrackerManager
    {
        public static TrackerManager Instance { get; } = new TrackerManager();
        public StateManager GetStateManager() { return new StateManager(); }
    }

    public class StateManager
    {
        public IEnumerable<TrackableBehaviour> GetActiveTrackableBehaviours()
        {
            TrackableBehaviour seen = ARCamera.Seen();
            return seen ? new[] { seen } : new TrackableBehaviour[0];
        }
    }

    /// <summary>What the camera sees: the console holds a printed card up to it. The card is the loaded
    /// scene's image target of that type and key; a card the scene has no target for is not seen.</summary>
    internal static class ARCamera
    {
        static string heldType;
        static int heldKey;
        static TrackableBehaviour held;

        internal static void ShowCard(string type, int key) { heldType = type; heldKey = key; held = null; }

        internal static void HideCard() { heldType = null; held = null; }

        internal static TrackableBehaviour Seen()
        {
            if (heldType == null || held) return held;
            return held = global::UnityEngine.Object.FindObjectsOfType<TrackableBehaviour>(true).FirstOrDefault(t => Is(t, heldType, heldKey));
        }

        const System.Reflection.BindingFlags Flags = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic;

        static bool Is(TrackableBehaviour t, string type, int key)
        {
            Component info = t.gameObject.components.FirstOrDefault(c => c.GetType().Name == "ImgTargetInfo");
            return info != null && info.GetType().GetField("_cardType", Flags).GetValue(info).ToString() == type
                && (int)info.GetType().GetField("_tableKey", Flags).GetValue(info) == key;
        }
    }
}
