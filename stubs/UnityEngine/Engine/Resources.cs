// Stand-in for the Unity engine's Resources: data files under the game's Resources folder load as
// TextAssets; a GameObject named after a component class of the game is a prefab carrying that
// component; any other path is missing art and loads as a blank placeholder of the asked type.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();
        internal static string Root = Path.Combine(AppContext.BaseDirectory, "Resources");

        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
        public static Object Load(string path) { return Load(path, null); }
        public static Object Load(string path, Type type)
        {
            string key = path + "|" + type;
            if (loaded.TryGetValue(key, out var found)) return found;
            return loaded[key] = Find(path, type);
        }

        static Object Find(string path, Type type)
        {
            string name = Path.GetFileName(path);
            string dir = Path.Combine(Root, Path.GetDirectoryName(path) ?? "");
            string file = Directory.Exists(dir) ? Directory.GetFiles(dir, name + ".*").Concat(Directory.GetFiles(dir, name)).FirstOrDefault() : null;
            if (file != null && (type == null || typeof(TextAsset).IsAssignableFrom(type) || type == typeof(Object)))
            {
                byte[] bytes = File.ReadAllBytes(file);
                return new TextAsset { name = name, bytes = bytes, text = System.Text.Encoding.UTF8.GetString(bytes) };
            }
            if (type == null) type = path.StartsWith("Sounds/") ? typeof(AudioClip) : path.Contains("Material") ? typeof(Material) : typeof(GameObject);
            if (type == typeof(GameObject) || type == typeof(Object))
            {
                Type component = Engine.GameTypes.FirstOrDefault(t => t.Name == name && typeof(Component).IsAssignableFrom(t) && !t.IsAbstract);
                return Engine.Prefab(name, component);
            }
            if (!typeof(Object).IsAssignableFrom(type) || typeof(Component).IsAssignableFrom(type)) return null;
            var art = (Object)Activator.CreateInstance(Engine.Concrete(type), true);
            art.name = name;
            return art;
        }
    }
}
