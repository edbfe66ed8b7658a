// Stand-in for NGUI's UIRoot and UICamera (each keeps a list of the live ones), its BetterList and
// its Localization (the chosen language).
using System.Collections.Generic;
using UnityEngine;

public class UIRoot : MonoBehaviour
{
    public static List<UIRoot> list = new List<UIRoot>();
    void OnEnable() { list.Add(this); }
    void OnDisable() { list.Remove(this); }
}

public class UICamera : MonoBehaviour
{
    public static BetterList<UICamera> list = new BetterList<UICamera>();
    void OnEnable() { list.Add(this); }
    void OnDisable() { list.Remove(this); }
}

public class BetterList<T>
{
    readonly List<T> items = new List<T>();
    public T this[int i] { get { return items[i]; } }
    internal void Add(T item) { items.Add(item); }
    internal void Remove(T item) { items.Remove(item); }
}

public static class Localization
{
    public static string language { get; set; }
}
