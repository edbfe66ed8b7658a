/*
 * The project's singleton bases. The MonoBehaviour kinds find their component in the scene on
 * first access, or create a GameObject named after the type that carries it; a destroyed instance
 * counts as missing (Unity's null test), so the next access finds or creates a new one. The plain
 * kinds create their object with new on first access.
 */
using UnityEngine;

namespace JiniUtilities
{
    public class MonoSingleton<T> : MonoBehaviour where T : MonoBehaviour
    {
        private static T _instance;

        public static T Instance
        {
            get
            {
                if (!_instance)
                {
                    _instance = FindObjectOfType<T>();
                    if (!_instance)
                    {
                        _instance = new GameObject(typeof(T).Name).AddComponent<T>();
                    }
                }
                return _instance;
            }
        }
    }

    public class Singleton<T> : MonoSingleton<T> where T : MonoBehaviour
    {
        /// <summary>Nothing to release: once destroyed, the instance already counts as missing.</summary>
        protected virtual void OnDestroy()
        {
        }
    }

    public class GenericSingleton<T> where T : class, new()
    {
        private static T _instance;

        public static T Instance
        {
            get { return _instance ?? (_instance = new T()); }
        }
    }

    public class NativeSingleton<T> : GenericSingleton<T> where T : class, new()
    {
    }
}
