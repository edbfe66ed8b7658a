// Stand-in for NGUI's NGUITools: children made from prefabs or new, destroying children, layers,
// activation, and the depths of panels and widgets.
using System.Collections.Generic;
using UnityEngine;

public static class NGUITools
{
    /// <summary>Instantiates the prefab under the parent, keeping its local transform, on the parent's layer.</summary>
    public static GameObject AddChild(GameObject parent, GameObject prefab)
    {
        GameObject go = Object.Instantiate(prefab, parent.transform);
        go.layer = parent.layer;
        return go;
    }

    /// <summary>Makes a new child object carrying a new T.</summary>
    public static T AddChild<T>(GameObject parent) where T : Component
    {
        GameObject go = new GameObject(typeof(T).Name);
        go.layer = parent.layer;
        go.transform.SetParent(parent.transform, false);
        return go.AddComponent<T>();
    }

    /// <summary>Detaches every child at once and destroys it.</summary>
    public static void DestroyChildren(Transform t)
    {
        foreach (Transform child in t)
        {
            child.parent = null;
            Object.Destroy(child.gameObject);
        }
    }

    public static void SetActive(GameObject go, bool state) { go.SetActive(state); }

    public static void SetActiveChildren(GameObject go, bool state)
    {
        foreach (Transform child in go.transform) child.gameObject.SetActive(state);
    }

    public static void SetLayer(GameObject go, int layer)
    {
        go.layer = layer;
        foreach (Transform child in go.transform) SetLayer(child.gameObject, layer);
    }

    /// <summary>One above the highest widget depth under go.</summary>
    public static int CalculateNextDepth(GameObject go)
    {
        int depth = -1;
        foreach (UIWidget w in go.GetComponentsInChildren<UIWidget>()) depth = Mathf.Max(depth, w.depth);
        return depth + 1;
    }

    /// <summary>Raises the panels under go (or, when go has no panel, its widgets) by `adjustment`
    /// and returns the highest depth they reach.</summary>
    public static int AdjustDepth(GameObject go, int adjustment)
    {
        int top = 0;
        if (go.GetComponents<UIPanel>().Length > 0)
            foreach (UIPanel p in go.GetComponentsInChildren<UIPanel>()) top = Mathf.Max(top, p.depth += adjustment);
        else
            foreach (UIWidget w in go.GetComponentsInChildren<UIWidget>()) top = Mathf.Max(top, w.depth += adjustment);
        return top;
    }

    internal static List<Transform> ActiveChildren(Transform t)
    {
        List<Transform> list = new List<Transform>();
        foreach (Transform child in t) if (child.gameObject.activeSelf) list.Add(child);
        return list;
    }
}
