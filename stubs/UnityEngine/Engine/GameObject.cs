// Stand-in for the Unity engine's GameObject: a named, tagged object in the scene holding a
// transform and components, with its own and its hierarchy's active state. Objects made from a
// prefab, and placeholders, get a missing component or child when the code asks for one; objects
// the game's own code creates (the scene scripts' roots and their children) do not.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfFlag = true;
        internal bool keepOnLoad;
        internal bool placeholder;
        internal bool isPrefab;
        Transform _transform;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, false) { }
        internal GameObject(string name, bool prefab)
        {
            this.name = name;
            isPrefab = prefab;
            _transform = new Transform();
            _transform.Attach(this);
            components.Add(_transform);
            if (!prefab) Engine.objects.Add(this);
        }

        public Transform transform { get { return _transform; } }
        public GameObject gameObject { get { return this; } }
        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }
        public bool activeSelf { get { return activeSelfFlag; } }
        public bool activeInHierarchy
        {
            get
            {
                if (isPrefab || destroyed) return false;
                for (Transform t = _transform; t != null; t = t.parent)
                    if (!t.gameObject.activeSelfFlag) return false;
                return true;
            }
        }

        public void SetActive(bool value)
        {
            if (activeSelfFlag == value) return;
            bool was = activeInHierarchy;
            activeSelfFlag = value;
            bool now = activeInHierarchy;
            if (was != now) Engine.ActivationChanged(this, now);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type type)
        {
            // An abstract type is replaced by the first concrete type found that derives from it,
            // where Unity refuses to add an abstract component and returns null.
            if (type.IsAbstract) type = Engine.Concrete(type);
            var c = Engine.New(type);
            c.Attach(this);
            components.Add(c);
            if (placeholder || isPrefab) Engine.Fill(c);
            if (c is Behaviour b) Engine.Added(b);
            return c;
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
        public Component GetComponent(Type type)
        {
            foreach (var c in components) if (type.IsInstanceOfType(c) && !c.destroyed) return c;
            // On a placeholder, or on a copy of a prefab, a missing component is added and
            // returned, where Unity returns null.
            return placeholder && typeof(Component).IsAssignableFrom(type) ? AddComponent(type) : null;
        }
        public T[] GetComponents<T>() { return components.Where(c => c is T && !c.destroyed).Cast<T>().ToArray(); }

        public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
        public T GetComponentInChildren<T>(bool includeInactive)
        {
            foreach (var go in Walk(this, includeInactive))
                foreach (var c in go.components) if (c is T t && !c.destroyed) return t;
            return placeholder && typeof(Component).IsAssignableFrom(typeof(T)) ? (T)(object)AddComponent(typeof(T)) : default(T);
        }
        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            return Walk(this, includeInactive).SelectMany(go => go.components).Where(c => c is T && !c.destroyed).Cast<T>().ToArray();
        }

        internal static IEnumerable<GameObject> Walk(GameObject root, bool includeInactive)
        {
            if (!includeInactive && !root.activeSelfFlag && !root.isPrefab) yield break;
            yield return root;
            foreach (var child in root.transform.children.ToArray())
                foreach (var go in Walk(child.gameObject, includeInactive)) yield return go;
        }

        public static GameObject Find(string name)
        {
            // A name that contains slashes is matched against the whole name here, while Unity
            // reads it as a path through the hierarchy.
            return Engine.objects.FirstOrDefault(g => g && g.name == name && g.activeInHierarchy);
        }
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            // A tag that no object uses gives an empty array here, while Unity throws for a tag
            // that is not defined in its tag list.
            return Engine.objects.Where(g => g && g.tag == tag && g.activeInHierarchy).ToArray();
        }
    }
}
