/*
 * The search for an open window by name.
 */
using UnityEngine;

public class LayerManager
{
    public static readonly LayerManager Instance = new LayerManager();

    /// <summary>The active window of that name, or null.</summary>
    public GameObject FindWindowsForName(string name)
    {
        return GameObject.Find(name);
    }
}
