/*
 * Singleton that hands out pooled damage numbers. Start loads the UIDamage prefab and creates its
 * pool. Spawn takes an instance, schedules its return after two seconds, parents it here and
 * passes it the target, value and the lazily found game and HUD cameras.
 */
using UnityEngine;
using MivetorUtilities;
using PathologicalGames;

public class UIDamageSpawner : MonoSingleton<UIDamageSpawner>
{
	GameObject prefabUIDamage;

    Camera gameCamera = null;
    public Camera GameCamera
    {
        get
        {
            // Falls back to Camera.main on first read and caches it, and a value given through the
            // setter takes precedence.
            if (gameCamera == null)
            {
                gameCamera = Camera.main;
                if (gameCamera == null)
                {
                    Debug.LogError("CAN NOT FIND GAME CAMERA");
                }
            }
            return gameCamera;
        }
        set { gameCamera = value; }
    }

    Camera hudCamera = null;
    public Camera HUDCamera
    {
        get
        {
            if (hudCamera == null)
            {
                // Takes the camera of the first registered NGUI UICamera.
                hudCamera = UICamera.list[0].GetComponent<Camera>();
                if (hudCamera == null)
                {
                    Debug.LogError("CAN NOT FIND UI CAMERA");
                }
            }
            return hudCamera;
        }
        set { hudCamera = value; }
    }

	// Use this for initialization
	void Start()
	{

		prefabUIDamage = PrefabLoader.GetPrefab("UIDamage");
		PoolManager.Pools.Create("UIDamage");
	}

	public void Spawn(Transform target, UIDamage.DamageFontType type, int damage, bool following = false)
	{
		var spawned = PoolManager.Pools["UIDamage"].Spawn(prefabUIDamage);
		PoolManager.Pools["UIDamage"].Despawn(spawned, 2f);

        spawned.SetParent(transform);
		var uiDamage = spawned.GetComponent<UIDamage>();
        uiDamage.SetDamage(type, damage, following, target, GameCamera, HUDCamera);
	}
}
