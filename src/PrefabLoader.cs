/*
 * Gives the prefabs that panels and lists instantiate, by name, from "Prefabs/<name>" in Resources.
 * The prefab itself is returned; callers instantiate it.
 */
using UnityEngine;

public class PrefabLoader
{
    /// <summary>Nothing to prepare: prefabs are loaded when asked for.</summary>
    public void Init()
    {
    }

    public static GameObject GetPrefab(string prefabName)
    {
        return Resources.Load<GameObject>("Prefabs/" + prefabName);
    }
}
