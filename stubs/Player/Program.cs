// Stand-in for the Unity player: starts the game at Scene_Loading, runs its frames on a fixed
// simulated time step and reads typed commands, one a line, from standard input (see README).
// The screen goes to standard output, the engine log to standard error.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace Player
{
    /// <summary>
    /// Runs the game from typed lines instead of device input. Main loads Scene_Loading, runs the
    /// engine for half a second, then reads standard input: it skips blank and # lines, echoes each
    /// line after "&gt; ", stops at quit and prints any failure after "!". Execute acts on the
    /// first word. look, wait and unknown words return at once; every other command then runs the
    /// engine another half second. press and type take the i-th active component of a game type,
    /// then call its public method by reflection or fill its input or toggle field.
    /// </summary>
    public static class Program
    {
        const float Settle = 0.5f;

        public static void Main()
        {
            Application.LoadLevel("Scene_Loading");
            Engine.Run(Settle);
            string line;
            while ((line = System.Console.In.ReadLine()) != null)
            {
                line = line.Trim();
                if (line.Length == 0 || line.StartsWith("#")) continue;
                System.Console.Out.WriteLine("> " + line);
                if (line == "quit") break;
                try { Execute(line); }
                catch (Exception e) { System.Console.Out.WriteLine("! " + e.Message); }
            }
            Engine.Quit();
        }

        static void Execute(string line)
        {
            string[] words = line.Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
            string arg = words.Length > 1 ? line.Substring(line.IndexOf(' ') + 1).Trim() : "";
            switch (words[0])
            {
                case "look": Look(); return;
                case "wait": Engine.Run(float.Parse(arg, CultureInfo.InvariantCulture)); return;
                case "press": Press(words[1], words.Length > 2 ? words[2] : null); break;
                case "type": Type(words[1], words.Length > 2 ? words[2] : ""); break;
                case "tap": Tap(arg); break;
                case "card":
                    if (arg == "off") Vuforia.ARCamera.HideCard();
                    else Vuforia.ARCamera.ShowCard(words[1], int.Parse(words[2]));
                    break;
                case "pause": Engine.Broadcast("OnApplicationPause", true); break;
                case "resume": Engine.Broadcast("OnApplicationPause", false); break;
                default: System.Console.Out.WriteLine("unknown command: " + words[0]); return;
            }
            Engine.Run(Settle);
        }

        /// <summary>Finds the i-th active instance of a component named "Type" or "Type#i".</summary>
        static Component Target(string spec)
        {
            string[] parts = spec.Split('#');
            int index = parts.Length > 1 ? int.Parse(parts[1]) : 0;
            System.Type type = Engine.GameTypes.FirstOrDefault(t => t.Name == parts[0] && typeof(Component).IsAssignableFrom(t));
            Component[] found = type == null ? new Component[0] : Engine.Find(type, false).Cast<Component>().ToArray();
            if (index >= found.Length) throw new Exception("no active " + spec + " on the screen");
            return found[index];
        }

        static void Press(string spec, string arg)
        {
            int dot = spec.LastIndexOf('.');
            Component target = Target(spec.Substring(0, dot));
            MethodInfo m = target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public)
                .Where(x => x.Name == spec.Substring(dot + 1)).OrderBy(x => x.GetParameters().Length == (arg == null ? 0 : 1) ? 0 : 1).FirstOrDefault();
            if (m == null) throw new Exception(target.GetType().Name + " has no public " + spec.Substring(dot + 1));
            ParameterInfo[] ps = m.GetParameters();
            object[] args = ps.Select((p, i) => i == 0 && arg != null ? Convert(arg, p.ParameterType) : p.HasDefaultValue ? p.DefaultValue : null).ToArray();
            Engine.Call(target, m, args);
        }

        static object Convert(string text, System.Type type)
        {
            if (type.IsEnum) return Enum.Parse(type, text);
            return System.Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
        }

        static void Type(string spec, string text)
        {
            int dot = spec.LastIndexOf('.');
            Component target = Target(spec.Substring(0, dot));
            FieldInfo f = target.GetType().GetField(spec.Substring(dot + 1), BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            object field = f?.GetValue(target);
            if (field is UIInput input) input.value = text;
            else if (field is UIToggle toggle) toggle.value = text == "on";
            else throw new Exception(spec + " is not an input or a toggle");
        }

        static void Tap(string name)
        {
            GameObject go = GameObject.Find(name);
            if (go == null) throw new Exception("no " + name + " on the screen");
            Vector3 p = Camera.main.WorldToScreenPoint(go.transform.position);
            UnityEngine.Input.Touch(new Vector2(p.x, p.y));
        }

        /// <summary>Prints the active objects, with the game scripts they carry and what they show.</summary>
        static void Look()
        {
            foreach (var go in Engine.objects.ToArray()) if (go && go.transform.parent == null && go.activeSelf) Print(go, 0);
        }

        static void Print(GameObject go, int depth)
        {
            var scripts = go.components.Where(c => c.GetType().Assembly != typeof(Engine).Assembly && c is Behaviour b && b.enabled).Select(c => c.GetType().Name).ToList();
            var shown = go.components.Select(c => c is Behaviour b && !b.enabled ? null : c.Look()).Where(s => !string.IsNullOrEmpty(s)).ToList();
            System.Console.Out.WriteLine(new string(' ', depth * 2) + go.name + (scripts.Count > 0 ? " [" + string.Join(", ", scripts) + "]" : "")
                    + (shown.Count > 0 ? ": " + string.Join(" | ", shown) : ""));
            foreach (Transform child in go.transform.children.ToArray())
                if (child.gameObject.activeSelf) Print(child.gameObject, depth + 1);
        }
    }
}
