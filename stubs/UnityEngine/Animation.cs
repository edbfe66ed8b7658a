// Stand-in for the Unity engine's Animator and animation clips. The clips are blank placeholders
// named after the fields that hold them (_clipSkill1, _idle); their lengths and events are data,
// one line per Animator state in Resources/AnimationClips.txt. A trigger moves the Animator at once
// to the state of the same name under "Base Layer"; the state's time then runs with the scaled game
// time times speed until Stop, and each event of its clip is sent when its time is reached to every
// behaviour on the Animator's object that has a method of that name. A state holds after its end:
// the game itself always triggers the state that follows.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace UnityEngine
{
    public class AnimationEvent
    {
        public string functionName { get; set; }
        public float time { get; set; }
        public int intParameter { get; set; }
    }

    public class AnimationClip : Object
    {
        static Dictionary<string, AnimationClip> states;
        float _length;
        AnimationEvent[] _events = new AnimationEvent[0];

        public float length { get { AnimationClip c = State(name); return c == null ? 0f : c._length; } }
        public AnimationEvent[] events { get { AnimationClip c = State(name); return c == null ? new AnimationEvent[0] : c._events; } }

        // Poses a model at time t of the clip; a blank clip has no pose to apply.
        public void SampleAnimation(GameObject go, float time) { }

        static Dictionary<string, AnimationClip> States { get { return states ?? (states = Load()); } }
        internal static IEnumerable<string> StateNames { get { return States.Keys; } }

        // The data of a state, by its name or by the field holding its clip: _clipSkill1 and _idle
        // are the states anim_skill1 and anim_idle. Null for a state the data does not have.
        internal static AnimationClip State(string name)
        {
            if (!name.StartsWith("anim_")) name = "anim_" + (name.StartsWith("_clip") ? name.Substring(5) : name.TrimStart('_')).ToLowerInvariant();
            return States.TryGetValue(name, out AnimationClip c) ? c : null;
        }

        // A line: state name, length in seconds, then events as functionName@time[:intParameter].
        static Dictionary<string, AnimationClip> Load()
        {
            var data = new Dictionary<string, AnimationClip>();
            foreach (string line in Resources.Load<TextAsset>("AnimationClips").text.Split('\n'))
            {
                string[] f = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
                if (f.Length < 2 || f[0].StartsWith("#")) continue;
                data[f[0]] = new AnimationClip
                {
                    name = f[0],
                    _length = float.Parse(f[1], CultureInfo.InvariantCulture),
                    _events = f.Skip(2).Select(e => e.Split('@', ':')).Select(p => new AnimationEvent
                    {
                        functionName = p[0],
                        time = float.Parse(p[1], CultureInfo.InvariantCulture),
                        intParameter = p.Length > 2 ? int.Parse(p[2]) : 0,
                    }).ToArray(),
                };
            }
            return data;
        }
    }

    public class AnimatorControllerParameter
    {
        public string name { get; set; }
    }

    public struct AnimatorStateInfo
    {
        public int fullPathHash { get; internal set; }
        public float length { get; internal set; }
        public float normalizedTime { get; internal set; }
    }

    public class Animator : Behaviour
    {
        AnimationClip clip;     // the current state's data; null before any trigger
        string stateName;       // full path, e.g. "Base Layer.anim_idle"
        float stateTime;        // seconds played in the state
        bool playing = true;
        int plays;              // counts the states started, so an event that starts another ends the old one's events

        public float speed { get; set; } = 1f;

        public AnimatorControllerParameter[] parameters
        {
            get { return AnimationClip.StateNames.Select(n => new AnimatorControllerParameter { name = n }).ToArray(); }
        }

        public void SetTrigger(string name)
        {
            AnimationClip c = AnimationClip.State(name);
            if (c == null) { Debug.LogWarning("Animator: no state '" + name + "'"); return; }
            clip = c;
            stateName = "Base Layer." + name;
            stateTime = 0;
            playing = true;
            plays++;
        }

        // A trigger starts its state at once, so none is ever left pending.
        public void ResetTrigger(string name) { }

        public void Stop() { playing = false; }

        internal override string Look() { return stateName == null ? null : "anim:" + stateName.Substring("Base Layer.".Length); }

        void Update()
        {
            if (clip == null || !playing) return;
            float from = stateTime;
            stateTime += Time.deltaTime * speed;
            int play = plays;
            foreach (AnimationEvent e in clip.events)
            {
                if (e.time < from || e.time >= stateTime) continue;
                foreach (MonoBehaviour b in GetComponents<MonoBehaviour>()) Engine.Message(b, e.functionName, e.intParameter);
                if (plays != play || !playing || !this) return;
            }
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            if (clip == null) return default;
            float length = clip.length;
            return new AnimatorStateInfo { fullPathHash = StringToHash(stateName), length = length, normalizedTime = length > 0 ? stateTime / length : 0 };
        }

        // Triggers change state at once, so there is never a transition to a next state.
        public AnimatorStateInfo GetNextAnimatorStateInfo(int layerIndex) { return default; }

        // FNV-1a over the UTF-16 code units: the same hash in every run.
        public static int StringToHash(string name)
        {
            uint h = 2166136261;
            foreach (char c in name) h = (h ^ c) * 16777619;
            return (int)h;
        }
    }
}
