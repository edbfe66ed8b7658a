/*
 * The project's singleton base for what a scene holds (the battle's managers): Instance finds the
 * scene's component and creates none, so outside that scene it is null. A destroyed instance
 * counts as missing (Unity's null test).
 */
using UnityEngine;

namespace JiniUtilities
{
    public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
    {
        private static T _instance;

        public static T Instance
        {
            get
            {
                if (!_instance)
                {
                    _instance = FindObjectOfType<T>();
                }
                return _instance;
            }
        }

        /// <summary>Nothing to release: once destroyed, the instance already counts as missing.</summary>
        protected virtual void OnDestroy()
        {
        }
    }
}
