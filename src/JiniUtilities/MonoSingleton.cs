/*
 * The project's singleton base for managers: Instance finds the component in the scene on first
 * access, or creates a GameObject named after the type that carries it; a destroyed instance
 * counts as missing (Unity's null test), so the next access finds or creates a new one.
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
}
