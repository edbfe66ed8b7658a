/*
 * Searches depth-first for a descendant transform, checking a parent's direct lookup before
 * descending into each child in order, and returns the first match or null.
 */
using UnityEngine;

public class FindChildRecursion
{
    public static Transform Find(Transform parent, string name)
    {
        Transform trans = parent.Find(name);
        if (trans != null) return trans;

        foreach (Transform child in parent)
        {
            trans = Find(child, name);
            if (trans != null) return trans;
        }
        return null;
    }
}
