/*
 * Runs one shared effect pool. Init creates it once under this object, and SpawnEffect places and
 * plays an effect by prefab name, loading and registering the prefab on first use. Despawn and
 * DespawnAll return instances to the pool. Spawned effects normally get an
 * AutoDespawnAfterParticle check, which hands them back through Despawn when their particles end.
 */
using UnityEngine;
using PathologicalGames;
using JiniUtilities;
using System.Collections.Generic;

public class ObjectPools : Singleton<ObjectPools> {

    /// <summary>
    /// Static, so the pool is created only once and later Init calls reuse it.
    /// </summary>
    static SpawnPool _spawnPool = null;

    /// <summary>
    /// Maps a prefab name to its loaded prefab transform. Any name present here already has a
    /// prefab pool.
    /// </summary>
    Dictionary<string, Transform> loadedprefabs = new Dictionary<string, Transform>();
    
	public void Init(Transform parent)
    {
        if(_spawnPool == null)
        {
            _spawnPool = PoolManager.Pools.Create("ObjectPool");
            _spawnPool.group.parent = this.transform;
            _spawnPool.group.localPosition = Vector3.zero;
            _spawnPool.group.localRotation = Quaternion.identity;
            _spawnPool.group.localScale = Vector3.one;
        }
    }

    /// <summary>
    /// Registers a prefab pool for one effect and records it by name. Calling this twice for the
    /// same name makes Dictionary.Add throw, so SpawnEffect calls it only for unseen names. A
    /// missing resource logs an error and returns null without recording anything, so the load is
    /// retried on the next spawn.
    /// </summary>
    public Transform PreLoadEffect(string prefabName, int preloadAmount)
    {
        GameObject resourceEffect = GameManagerContainer.Instance.ResourceManager.LoadEffectPrefab(prefabName);

        if(resourceEffect == null)
        {
            Debug.LogError(string.Format("PreLoadEffect error(prefabName : {0})", prefabName));
            return null;
        }

        PrefabPool pool = new PrefabPool(resourceEffect.transform);
        pool.preloadAmount = preloadAmount;
        pool.limitInstances = false;

        _spawnPool.CreatePrefabPool(pool);

        loadedprefabs.Add(prefabName, resourceEffect.transform);
        return resourceEffect.transform;
    }

    public Transform SpawnEffect(string prefabName, Transform parent, Vector3 position, Vector3 angle, bool isAutoDespawn = true)
    {
        // Blank or whitespace names spawn nothing.
        if (prefabName.Trim().Length == 0) return null;

        Transform loadedprefab = null;
        if (!loadedprefabs.TryGetValue(prefabName, out loadedprefab))
        {
            loadedprefab = PreLoadEffect(prefabName, 1);
        }

        if (loadedprefab == null) return null;

        Transform temp = _spawnPool.Spawn(loadedprefab, parent);
        temp.position = position;
        temp.eulerAngles = angle;

        if (isAutoDespawn)
        {
            AutoDespawnAfterParticle autoDespawnAfterParticle = temp.GetComponent<AutoDespawnAfterParticle>();

            if (autoDespawnAfterParticle == null)
            {
                autoDespawnAfterParticle = temp.gameObject.AddComponent<AutoDespawnAfterParticle>();
            }

            autoDespawnAfterParticle.DoAutoDespawn();
        }

        ParticleSystem[] particles = temp.GetComponentsInChildren<ParticleSystem>();
        for (int i = 0; i < particles.Length; ++i)
        {
            particles[i].Play();
        }

        return temp;
    }

    public void DespawnAll()
    {
        foreach (Transform item in _spawnPool)
        {
            item.parent = _spawnPool.group;
        }

        _spawnPool.DespawnAll();
    }
	
	public void Despawn(Transform instance)
    {
		if(instance == null)
		{
			return;
		}
		// The instance moves back under the pool group first, so destroying the parent it was
		// spawned under does not destroy the pooled instance.
		instance.parent = _spawnPool.group;
		instance.gameObject.SetActive(false);
		_spawnPool.Despawn (instance);
    }
}
