/*
 * Singleton that spawns pooled item-effect popups. Start loads the UIItem prefab and creates the
 * pool that Spawn needs. Spawn takes an instance, schedules its despawn after two seconds, parents
 * it here and calls Init with the target, effect, value and cached cameras.
 */
using UnityEngine;
using MivetorUtilities;
using PathologicalGames;
using CYVATIX.TBL;

public class UIItemSpawner : MonoSingleton<UIItemSpawner>
{
    GameObject prefabUIItem;

    Camera gameCamera = null;
    public Camera GameCamera
    {
        get
        {
            if (gameCamera == null)
            {
                // On first read this falls back to Camera.main and caches it, unless a camera was
                // set.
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
                // Uses the first registered NGUI UICamera's camera and caches it, unless one was
                // set.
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

        prefabUIItem = PrefabLoader.GetPrefab("UIItem");
        PoolManager.Pools.Create("UIItem");
    }

    public void Spawn(Transform target, Table_Enum.eItemEffectType itemEffectType, int value)
    {
        var spawned = PoolManager.Pools["UIItem"].Spawn(prefabUIItem);
        // The despawn is scheduled at spawn time, so every popup is returned after two seconds,
        // including one that Init hides at once.
        PoolManager.Pools["UIItem"].Despawn(spawned, 2f);

        spawned.SetParent(transform);
        var uiItem = spawned.GetComponent<UIItem>();
        uiItem.Init(target, itemEffectType, value, GameCamera, HUDCamera);
    }
}
