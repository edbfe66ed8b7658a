// Stand-in for PathologicalGames' PoolManager: named pools that spawn instances of a prefab under
// the pool's group object, reusing despawned (deactivated) ones.
using System.Collections.Generic;
using UnityEngine;

namespace PathologicalGames
{
    /// <summary>
    /// Named pools spawn prefab instances under the pool's object, reusing a despawned, deactivated
    /// instance whose name matches the prefab before making a new one.
    /// </summary>
    public static class PoolManager
    {
        public static readonly SpawnPoolsDict Pools = new SpawnPoolsDict();
    }

    public class SpawnPoolsDict
    {
        readonly Dictionary<string, SpawnPool> pools = new Dictionary<string, SpawnPool>();

        public SpawnPool Create(string name)
        {
            var go = new GameObject(name + "Pool");
            return pools[name] = go.AddComponent<SpawnPool>();
        }
        public bool ContainsKey(string name) { return pools.TryGetValue(name, out var p) && p; }
        public SpawnPool this[string name] { get { return pools[name]; } }
    }

    public class PrefabPool
    {
        internal readonly Transform prefab;
        public int preloadAmount;
        public bool limitInstances;
        public PrefabPool(Transform prefab) { this.prefab = prefab; }
    }

    public class SpawnPool : MonoBehaviour, IEnumerable<Transform>
    {
        readonly List<Transform> spawned = new List<Transform>();
        readonly List<Transform> despawned = new List<Transform>();

        public Transform group { get { return transform; } }
        public bool dontDestroyOnLoad { set { if (value) DontDestroyOnLoad(gameObject); } }

        /// <summary>
        /// The empty body means preloadAmount and limitInstances have no effect here, unlike
        /// PoolManager's own SpawnPool, which sets up the prefab pool and preloads that many
        /// instances.
        /// </summary>
        public void CreatePrefabPool(PrefabPool pool) { }

        public Transform Spawn(GameObject prefab) { return Spawn(prefab.transform, group); }
        public Transform Spawn(Transform prefab, Transform parent)
        {
            Transform t = despawned.Find(d => d && d.name == prefab.name);
            if (t != null) despawned.Remove(t);
            else { t = Instantiate(prefab.gameObject).transform; t.name = prefab.name; }
            t.SetParent(parent);
            t.gameObject.SetActive(true);
            spawned.Add(t);
            return t;
        }
        public void Despawn(Transform t)
        {
            if (!spawned.Remove(t)) return;
            t.gameObject.SetActive(false);
            t.SetParent(group);
            despawned.Add(t);
        }
        public void Despawn(Transform t, float seconds) { Engine.Later(seconds, () => { if (t) Despawn(t); }); }
        public void DespawnAll() { foreach (var t in spawned.ToArray()) if (t) Despawn(t); }
        /// <summary>The spawned instances.</summary>
        public IEnumerator<Transform> GetEnumerator() { return ((IEnumerable<Transform>)spawned.ToArray()).GetEnumerator(); }
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }
}
