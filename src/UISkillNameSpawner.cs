/*
 * Pools UISkillName popups. Awake loads the prefab and creates the pool. Spawn takes an instance,
 * schedules its return after 2 seconds, parents it under this object and initialises it with the
 * game camera and the HUD camera, both looked up lazily.
 */
using UnityEngine;
using PathologicalGames;
using JiniUtilities;

public class UISkillNameSpawner : MonoSingleton<UISkillNameSpawner>
{
    GameObject prefabUISkillName;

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
        prefabUISkillName = PrefabLoader.GetPrefab("UISkillName");

        PoolManager.Pools.Create("UISkillName");
    }

    public void Spawn(Transform target, string iconName, bool following = false)
    {
        Transform tf = PoolManager.Pools["UISkillName"].Spawn(prefabUISkillName);
        // The return to the pool is scheduled as soon as the popup spawns, so every popup is
        // removed 2 s later, however long its tweens run.
        PoolManager.Pools["UISkillName"].Despawn(tf, 2);

        tf.SetParent(transform);

        var uiSkillName = tf.GetComponent<UISkillName>();
        uiSkillName.Init(iconName, following, target, GameCamera, HUDCamera);
    }
}
