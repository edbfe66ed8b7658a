// Stand-in for NGUI's layout: UIGrid and UITable place their active children in a column or in
// rows, UIScrollView scrolls its panel back to the start. SpringPanel is the scroll spring.
using System.Collections.Generic;
using UnityEngine;

public class UIGrid : UIWidgetContainer
{
    const float cellHeight = 200f;

    public List<Transform> GetChildList() { return NGUITools.ActiveChildren(transform); }
    public void Reposition() { Place(GetChildList()); }
    public void AddChild(Transform t) { t.SetParent(transform, false); Reposition(); }

    /// <summary>Takes the child out of the layout (it stays parented) and closes the gap.</summary>
    public bool RemoveChild(Transform t)
    {
        List<Transform> list = GetChildList();
        if (!list.Remove(t)) return false;
        Place(list);
        return true;
    }

    static void Place(List<Transform> list)
    {
        for (int i = 0; i < list.Count; i++) list[i].localPosition = new Vector3(0f, -cellHeight * i, 0f);
    }
}

public class UITable : UIWidgetContainer
{
    public int columns;
    public Vector2 padding;

    public List<Transform> GetChildList() { return NGUITools.ActiveChildren(transform); }

    /// <summary>Lays the children out left to right in rows of `columns` (one row when 0), each
    /// cell as large as the child's widget plus the padding around it.</summary>
    public void Reposition()
    {
        float x = 0f, y = 0f, rowHeight = 0f;
        List<Transform> list = GetChildList();
        for (int i = 0; i < list.Count; i++)
        {
            if (columns > 0 && i > 0 && i % columns == 0) { x = 0f; y -= rowHeight; rowHeight = 0f; }
            UIWidget[] w = list[i].GetComponents<UIWidget>();
            float width = w.Length > 0 ? w[0].width : 0f, height = w.Length > 0 ? w[0].height : 0f;
            list[i].localPosition = new Vector3(x + padding.x, y - padding.y, 0f);
            x += width + 2f * padding.x;
            if (height + 2f * padding.y > rowHeight) rowHeight = height + 2f * padding.y;
        }
    }
}

public class UIScrollView : MonoBehaviour
{
    /// <summary>The panel that clips and scrolls the content.</summary>
    public UIPanel panel { get { return GetComponent<UIPanel>() ?? gameObject.AddComponent<UIPanel>(); } }

    public void ResetPosition() { panel.clipOffset = Vector2.zero; }
}

public class SpringPanel : MonoBehaviour { }
