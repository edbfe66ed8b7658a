/*
 * Keeps every map's prefab_map and prefab_wall in a persistent pool named Map. CreatePool
 * registers both prefabs for each row of the map table, then spawns and despawns one instance of
 * each so it is already built. Spawn and DeSpawn use that pool. When the pool does not exist, they
 * log an error and fall back to plain Instantiate and Destroy.
 */
using UnityEngine;
using JiniUtilities;
using PathologicalGames;

public class MapsPool : MonoBehaviour {

    SpawnPool map_pool;

    public void CreatePool()
    {
        map_pool = PoolManager.Pools.Create("Map");
        map_pool.dontDestroyOnLoad = true;

        foreach (var item in CYVATIX.TBL.Table_Map.Data._list)
        {
            var prefab_map = GameManagerContainer.Instance.ResourceManager.GetMapPrefab(item._key, 1);
            map_pool.CreatePrefabPool(new PrefabPool(prefab_map.transform));
            DeSpawn(Spawn(prefab_map));
            
            var prefab_wall = GameManagerContainer.Instance.ResourceManager.GetMapPrefab(item._key, 2);
            map_pool.CreatePrefabPool(new PrefabPool(prefab_wall.transform));
            DeSpawn(Spawn(prefab_wall));
        }
    }

    public GameObject Spawn(GameObject prefab)
    {
        if (PoolManager.Pools.ContainsKey("Map"))
        {
            return PoolManager.Pools["Map"].Spawn(prefab).gameObject;
        }

        Debug.LogError("CAN NOT FOUND MAP POOL");
        return Instantiate(prefab);
    }

    public void DeSpawn(GameObject go)
    {
        if (PoolManager.Pools.ContainsKey("Map"))
        {
            PoolManager.Pools["Map"].Despawn(go.transform);
        }
        else
        {
            Debug.LogError("CAN NOT FOUND MAP POOL");
            Destroy(go);
        }
    }
}
