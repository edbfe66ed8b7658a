// Stand-in for the Unity player's runtime: the frame loop on a fixed simulated time step, the
// behaviours' messages, coroutines, delayed calls, deferred destruction, scene loading by name,
// Instantiate, and the scene/prefab content stand-in (serialized fields still null are filled
// with placeholders; an array gets the length that the game's layout gives it in
// Resources/ArrayLengths.txt, else PlaceholderCount elements).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("Player")]
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("Tests")]

namespace UnityEngine
{
    internal static class Engine
    {
        /// <summary>
        /// Frame moves Time on by this fixed step, so 30 frames always make one second of game
        /// time, where Unity measures how long each real frame took.
        /// </summary>
        internal const float Step = 1f / 30f;
        internal const int PlaceholderCount = 6;
        internal static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Behaviour> behaviours = new List<Behaviour>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<KeyValuePair<float, Action>> later = new List<KeyValuePair<float, Action>>();
        static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
        static string pendingScene;
        static AsyncOperation pendingLoad;
        static bool suspended;

        static Type[] gameTypes;
        /// <summary>The types of the game (its assembly is named Game) and of the stand-ins.</summary>
        internal static Type[] GameTypes
        {
            get { return gameTypes ?? (gameTypes = new[] { Assembly.Load("Game"), typeof(Engine).Assembly }.SelectMany(a => a.GetTypes()).ToArray()); }
        }

        // ---- frames ----
        internal static void Frame()
        {
            Time.Advance(Step);
            foreach (var b in Live()) if (!b.started && b.enabledCalled) { b.started = true; Message(b, "Start"); }
            foreach (var b in Live()) if (b.enabledCalled && b.started) Message(b, "Update");
            Resume(false);
            foreach (var due in later.Where(l => l.Key <= Time.time).ToArray()) { later.Remove(due); Guard(due.Value); }
            foreach (var b in Live()) if (b.enabledCalled && b.started) Message(b, "LateUpdate");
            Resume(true);
            if (pendingScene != null) SwapScene();
            Input.EndFrame();
        }
        static Behaviour[] Live() { behaviours.RemoveAll(b => b.destroyed); return behaviours.ToArray(); }
        internal static void Run(float seconds) { for (float t = 0; t < seconds - 1e-4f; t += Step) Frame(); }

        internal static void Later(float delay, Action a) { later.Add(new KeyValuePair<float, Action>(Time.time + delay, a)); }

        internal static void Broadcast(string message, params object[] args)
        {
            foreach (var b in Live()) if (b.gameObject.activeInHierarchy) Message(b, message, args);
        }

        // ---- scenes ----
        internal static void LoadLevel(string name, AsyncOperation op) { pendingScene = name; pendingLoad = op; }
        static void SwapScene()
        {
            string name = pendingScene; pendingScene = null;
            foreach (var go in objects.ToArray()) if (go && go.transform.parent == null && !go.keepOnLoad) DestroyNow(go);
            // Unlike Unity, which loads the scene's saved objects, a scene here is only one new
            // root object carrying the game's MonoBehaviour whose class name equals the scene
            // name.
            Type type = GameTypes.FirstOrDefault(t => t.Name == name && typeof(MonoBehaviour).IsAssignableFrom(t));
            var scene = new GameObject(name);
            if (type != null) scene.AddComponent(type); else Debug.LogError("Scene '" + name + "' has no scene script");
            if (pendingLoad != null) { pendingLoad.isDone = true; pendingLoad = null; }
        }

        internal static void Quit()
        {
            Broadcast("OnApplicationQuit");
            foreach (var go in objects.ToArray()) if (go && go.transform.parent == null) DestroyNow(go);
            PlayerPrefs.Save();
        }

        // ---- messages ----
        internal static MethodInfo Method(Type type, string name)
        {
            string key = type.FullName + "." + name;
            if (methods.TryGetValue(key, out var m)) return m;
            for (Type t = type; t != null && m == null; t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).FirstOrDefault(x => x.Name == name);
            return methods[key] = m;
        }
        internal static void Message(Behaviour b, string name, params object[] args)
        {
            if (b.destroyed) return;
            MethodInfo m = Method(b.GetType(), name);
            if (m != null) Call(b, m, args);
        }
        internal static object Call(object target, MethodInfo m, params object[] args)
        {
            var ps = m.GetParameters();
            if (args == null || args.Length != ps.Length) args = ps.Select((p, i) => args != null && i < args.Length ? args[i] : p.HasDefaultValue ? p.DefaultValue : null).ToArray();
            object r = null;
            Guard(() => r = m.Invoke(target, args));
            if (r is IEnumerator e && target is MonoBehaviour mb && m.Name == "Start") StartCoroutine(mb, e, null);
            return r;
        }
        internal static void Guard(Action a)
        {
            try { a(); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
            catch (Exception e) { Debug.LogException(e); }
        }

        // ---- life cycle ----
        internal static void Added(Behaviour b)
        {
            behaviours.Add(b);
            if (!suspended && b.gameObject.activeInHierarchy) Wake(b);
        }
        static void Wake(Behaviour b)
        {
            if (!b.awoken) { b.awoken = true; Message(b, "Awake"); }
            if (b.enabled && !b.enabledCalled && !b.destroyed && b.gameObject.activeInHierarchy) { b.enabledCalled = true; Message(b, "OnEnable"); }
        }
        internal static void SetEnabled(Behaviour b, bool on)
        {
            if (on && !b.enabledCalled) { b.enabledCalled = true; Message(b, "OnEnable"); }
            else if (!on && b.enabledCalled) { b.enabledCalled = false; Message(b, "OnDisable"); }
        }
        internal static void ActivationChanged(GameObject root, bool active)
        {
            foreach (var go in ActiveTree(root).ToArray())
                foreach (var b in go.components.OfType<Behaviour>().ToArray())
                {
                    if (active) Wake(b);
                    else
                    {
                        if (b.enabledCalled) { b.enabledCalled = false; Message(b, "OnDisable"); }
                        (b as MonoBehaviour)?.StopAllCoroutines();
                    }
                }
        }
        static IEnumerable<GameObject> ActiveTree(GameObject root)
        {
            yield return root;
            foreach (var c in root.transform.children.ToArray())
                if (c.gameObject.activeSelfFlag) foreach (var go in ActiveTree(c.gameObject)) yield return go;
        }
        /// <summary>
        /// Everything here happens at once, as with Unity's DestroyImmediate, not as with Destroy,
        /// which Unity carries out at the end of the frame.
        /// </summary>
        internal static void DestroyNow(Object obj)
        {
            if (!obj) return;
            if (obj is GameObject go)
            {
                foreach (Transform c in go.transform.children.ToArray()) DestroyNow(c.gameObject);
                foreach (var c in go.components.ToArray()) if (!(c is Transform)) DestroyNow(c);
                go.transform.parent?.children.Remove(go.transform);
                go.destroyed = go.transform.destroyed = true;
                objects.Remove(go);
            }
            else if (obj is Component c)
            {
                if (c is Transform) { DestroyNow(c.gameObject); return; }
                if (c is Behaviour b)
                {
                    if (b.enabledCalled) { b.enabledCalled = false; Message(b, "OnDisable"); }
                    if (b.awoken) Message(b, "OnDestroy");
                    (b as MonoBehaviour)?.StopAllCoroutines();
                }
                c.gameObject.components.Remove(c);
                c.destroyed = true;
            }
            else obj.destroyed = true;
        }

        // ---- coroutines ----
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string name)
        {
            if (routine == null) return null;
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine(owner, routine, name);
            owner.coroutines.Add(c);
            coroutines.Add(c);
            c.Run();
            return c;
        }
        static void Resume(bool endOfFrame)
        {
            coroutines.RemoveAll(c => c.done);
            foreach (var c in coroutines.ToArray()) if (!c.done && c.Ready(endOfFrame)) c.Run();
        }

        // ---- finding ----
        internal static IEnumerable<Object> Find(Type type, bool includeInactive)
        {
            foreach (var go in objects.ToArray())
            {
                if (!go || (!includeInactive && !go.activeInHierarchy)) continue;
                if (type.IsInstanceOfType(go)) yield return go;
                foreach (var c in go.components.ToArray())
                    if (type.IsInstanceOfType(c) && !c.destroyed && (includeInactive || !(c is Behaviour b) || b.enabled)) yield return c;
            }
        }
        internal static Type Concrete(Type type)
        {
            return GameTypes.FirstOrDefault(t => type.IsAssignableFrom(t) && !t.IsAbstract && !t.IsGenericTypeDefinition) ?? type;
        }

        // ---- Instantiate ----
        internal static Object Clone(Object original, Transform parent)
        {
            GameObject src = original as GameObject ?? (original as Component)?.gameObject;
            // An asset that is neither a GameObject nor a component gets a new instance of its
            // type with only the name copied, while Unity copies its serialized fields into the
            // clone.
            if (src == null) { var copy = (Object)Activator.CreateInstance(original.GetType(), true); copy.name = original.name; return copy; }
            var map = new Dictionary<Object, Object>();
            suspended = true;
            GameObject root;
            try
            {
                root = CopyTree(src, map);
                root.name = src.name + "(Clone)";
                foreach (var pair in map.ToArray()) if (pair.Key is Component c && !(c is Transform)) CopyFields(c, (Component)pair.Value, map);
            }
            finally { suspended = false; }
            if (parent != null) root.transform.SetParent(parent, false);
            if (root.activeInHierarchy) ActivationChanged(root, true);
            return original is GameObject ? root : map[original];
        }
        static GameObject CopyTree(GameObject src, Dictionary<Object, Object> map)
        {
            var go = new GameObject(src.name) { tag = src.tag, layer = src.layer, placeholder = src.placeholder || src.isPrefab, activeSelfFlag = src.activeSelfFlag };
            map[src] = go; map[src.transform] = go.transform;
            go.transform.localPosition = src.transform.localPosition;
            go.transform.localRotation = src.transform.localRotation;
            go.transform.localScale = src.transform.localScale;
            foreach (var c in src.components)
            {
                if (c is Transform || c.destroyed) continue;
                var copy = New(c.GetType());
                copy.Attach(go);
                go.components.Add(copy);
                if (copy is Behaviour b) { behaviours.Add(b); SetFlag(b, ((Behaviour)c).enabled); }
                map[c] = copy;
            }
            foreach (Transform child in src.transform.children) CopyTree(child.gameObject, map).transform.SetParent(go.transform, false);
            return go;
        }
        static void SetFlag(Behaviour b, bool enabled) { typeof(Behaviour).GetField("_enabled", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(b, enabled); }
        static void CopyFields(Component src, Component dst, Dictionary<Object, Object> map)
        {
            foreach (var f in Fields(src.GetType(), typeof(Component)))
            {
                bool stub = f.DeclaringType.Assembly == typeof(Engine).Assembly;
                if (!stub && !Serialized(f)) continue;
                object v = f.GetValue(src);
                if (v is Object) v = Remap(v, map);
                else if (v is Array a && !stub)
                {
                    var n = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) n.SetValue(Remap(a.GetValue(i), map), i);
                    v = n;
                }
                else if (v is IList list && f.FieldType.IsGenericType && !stub)
                {
                    var n = (IList)Activator.CreateInstance(f.FieldType);
                    foreach (object e in list) n.Add(Remap(e, map));
                    v = n;
                }
                else if (stub && v != null && !(v is string) && !f.FieldType.IsValueType) continue;
                else if (!stub) v = Remap(v, map);
                f.SetValue(dst, v);
            }
        }
        // A reference into the copied tree goes to the copy; a serialized plain class is copied, its fields remapped.
        static object Remap(object v, Dictionary<Object, Object> map)
        {
            if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
            // An array or list held inside a serialized plain class is returned as is, so the
            // original and the clone share it, where Unity gives the clone its own copy.
            if (v == null || v is string || v is Delegate || v is IEnumerable || !v.GetType().IsClass || !v.GetType().IsSerializable) return v;
            object copy = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(v.GetType());
            foreach (var f in Fields(v.GetType(), typeof(object)).Where(Serialized)) f.SetValue(copy, Remap(f.GetValue(v), map));
            return copy;
        }
        static IEnumerable<FieldInfo> Fields(Type type, Type stop)
        {
            for (Type t = type; t != null && t != stop && t != typeof(Object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!typeof(Delegate).IsAssignableFrom(f.FieldType) && !f.Name.Contains("k__BackingField") || f.DeclaringType.Assembly == typeof(Engine).Assembly)
                        yield return f;
        }
        static bool Serialized(FieldInfo f)
        {
            return !f.IsStatic && !f.IsInitOnly && !f.IsNotSerialized && (f.IsPublic || f.IsDefined(typeof(SerializeField), false))
                && !typeof(Delegate).IsAssignableFrom(f.FieldType);
        }

        /// <summary>Creates a component as the engine does, also for a script without a parameterless constructor
        /// (then the engine's own base classes are still initialised).</summary>
        internal static Component New(Type type)
        {
            if (Ctor(type) != null) return (Component)Activator.CreateInstance(type, true);
            object c = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
            Type t = type.BaseType;
            while (Ctor(t) == null) t = t.BaseType;
            Ctor(t).Invoke(c, null);
            return (Component)c;
        }
        static ConstructorInfo Ctor(Type t) { return t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null); }

        // ---- placeholders ----
        internal static GameObject Prefab(string name, Type component)
        {
            var go = new GameObject(name, true);
            if (component != null) go.AddComponent(component);
            return go;
        }
        internal static GameObject Placeholder(string name, Transform parent)
        {
            var go = new GameObject(name, parent != null && parent.gameObject.isPrefab) { placeholder = true };
            go.transform.SetParent(parent, false);
            return go;
        }
        internal static void Fill(Component c)
        {
            if (c.GetType().Assembly == typeof(Engine).Assembly) return;
            foreach (var f in Fields(c.GetType(), typeof(MonoBehaviour)).Where(Serialized))
            {
                if (f.GetValue(c) != null) continue;
                object v = (object)Above(f.FieldType, c.transform) ?? Make(f.FieldType, f.Name, c.transform, Length(f));
                if (v != null) f.SetValue(c, v);
            }
        }
        // A game component that an object above already carries is the one the scene referred to.
        static Component Above(Type type, Transform t)
        {
            if (!typeof(Component).IsAssignableFrom(type) || type.Assembly == typeof(Engine).Assembly) return null;
            for (t = t.parent; t != null; t = t.parent)
                foreach (var c in t.gameObject.components) if (type.IsInstanceOfType(c) && !c.destroyed) return c;
            return null;
        }
        static Dictionary<string, int> lengths;
        // The length the game's layout gives this array field ("Type.field length" lines), else PlaceholderCount.
        static int Length(FieldInfo f)
        {
            if (lengths == null)
            {
                lengths = new Dictionary<string, int>();
                foreach (string line in Resources.Load<TextAsset>("ArrayLengths").text.Split('\n'))
                {
                    string[] parts = line.Trim().Split(' ');
                    if (parts.Length == 2 && !line.StartsWith("#")) lengths[parts[0]] = int.Parse(parts[1]);
                }
            }
            return lengths.TryGetValue(f.DeclaringType.Name + "." + f.Name, out int n) ? n : PlaceholderCount;
        }
        static object Make(Type type, string name, Transform parent, int count)
        {
            if (type == typeof(string)) return string.Empty;
            if (type == typeof(GameObject)) return Placeholder(name, parent);
            if (typeof(Component).IsAssignableFrom(type))
            {
                var go = Placeholder(name, parent);
                return type == typeof(Transform) ? go.transform : go.GetComponent(type);
            }
            if (typeof(Object).IsAssignableFrom(type))
            {
                var art = (Object)Activator.CreateInstance(Concrete(type), true);
                art.name = name;
                return art;
            }
            if (type.IsArray)
            {
                Type e = type.GetElementType();
                var a = Array.CreateInstance(e, count);
                for (int i = 0; i < a.Length; i++) { object v = Make(e, name + i, parent, PlaceholderCount); if (v != null) a.SetValue(v, i); }
                return a;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) return Activator.CreateInstance(type);
            if (type.IsClass && !type.IsAbstract && type.IsSerializable && type.GetConstructor(Type.EmptyTypes) != null)
            {
                // A serialized plain class: its own fields are filled too, under a placeholder named after it.
                object o = Activator.CreateInstance(type);
                Transform under = null;
                foreach (var f in Fields(type, typeof(object)).Where(Serialized))
                    if (f.GetValue(o) == null) f.SetValue(o, Make(f.FieldType, f.Name, under = under ?? Placeholder(name, parent).transform, Length(f)));
                return o;
            }
            return null;
        }
    }
}
