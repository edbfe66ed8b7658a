/*
 * Pools UISkillType icons. Awake loads the prefab and creates the pool. Spawn takes an instance,
 * schedules its return after 2 seconds, parents it here and initialises it with the attack type
 * and the game camera and HUD camera, both looked up lazily.
 */
using UnityEngine;
using PathologicalGames;
using JiniUtilities;
using CYVATIX.TBL;

public class UISkillTypeSpawner : MonoSingleton<UISkillTypeSpawner>
{
    GameObject prefabUISkillType;

    private Camera gameCamera;
    /// <summary>
    /// On first use, falls back to Camera.main and caches the result. Assign it when the game
    /// camera is not tagged MainCamera.
    /// </summary>
    public Camera GameCamera
    {
        get
        {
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

    private Camera hudCamera;
    /// <summary>
    /// Defaults to the Camera on the first NGUI UICamera in UICamera.list and caches it.
    /// </summary>
    public Camera HUDCamera
    {
        get
        {
            if (hudCamera == null)
            {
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

    void Awake()
    {
        prefabUISkillType = PrefabLoader.GetPrefab("UISkillType");

        PoolManager.Pools.Create("UISkillType");
    }

    public void Spawn(Transform target, Table_Enum.eAttType attType, bool following = false)
    {
        Transform tf = PoolManager.Pools["UISkillType"].Spawn(prefabUISkillType);
        // The return to the pool is scheduled at spawn time, so each icon is removed after 2 s
        // whether it is following or not.
        PoolManager.Pools["UISkillType"].Despawn(tf, 2);

        tf.SetParent(transform);

        var uiSkillType = tf.GetComponent<UISkillType>();
        uiSkillType.Init(attType, following, target, GameCamera, HUDCamera);
    }
}
