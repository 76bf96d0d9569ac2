// Stand-in for NGUI's UIGrid and UITable: they lay their children out on Start and on Reposition().
// UIGrid puts them in rows of cells of cellWidth x cellHeight, maxPerLine to a row (0: one row);
// UITable puts them in rows of `columns`, each cell as large as the child's widget plus padding.
// Inactive children are skipped when hideInactive.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class UIGrid : MonoBehaviour
{
    public enum Sorting { None, Alphabetic }

    public Sorting sorting = Sorting.None;
    public int maxPerLine;
    public float cellWidth = 200f;
    public float cellHeight = 200f;
    public bool hideInactive = true;
    /// <summary>Set to lay the grid out on the next Update.</summary>
    public bool repositionNow;

    void Start() { Reposition(); }

    void Update()
    {
        if (!repositionNow) return;
        repositionNow = false;
        Reposition();
    }

    /// <summary>The children laid out, in their order.</summary>
    public List<Transform> GetChildList() { return Children(transform, hideInactive, sorting == Sorting.Alphabetic); }

    /// <summary>The children a grid or table lays out: active ones only if asked, by name if sorted.</summary>
    internal static List<Transform> Children(Transform parent, bool hideInactive, bool sorted)
    {
        List<Transform> list = new List<Transform>();
        foreach (Transform t in parent)
            if (!hideInactive || t.gameObject.activeSelf) list.Add(t);
        if (sorted) list = list.OrderBy(t => t.name, System.StringComparer.Ordinal).ToList();
        return list;
    }

    public void Reposition()
    {
        int x = 0, y = 0;
        foreach (Transform t in GetChildList())
        {
            float z = t.localPosition.z;
            t.localPosition = new Vector3(cellWidth * x, -cellHeight * y, z);
            if (++x >= maxPerLine && maxPerLine > 0) { x = 0; y++; }
        }
    }
}

public class UITable : MonoBehaviour
{
    public int columns;
    public Vector2 padding = Vector2.zero;
    public bool sorted;
    public bool hideInactive = true;

    void Start() { Reposition(); }

    public void Reposition()
    {
        float x = 0f, y = 0f, rowHeight = 0f;
        int col = 0;
        foreach (Transform t in UIGrid.Children(transform, hideInactive, sorted))
        {
            UIWidget w = t.GetComponentInChildren<UIWidget>();
            float width = (w != null ? w.width : 0f) + padding.x * 2f;
            float height = (w != null ? w.height : 0f) + padding.y * 2f;
            t.localPosition = new Vector3(x + padding.x, y - padding.y, t.localPosition.z);
            x += width;
            rowHeight = Mathf.Max(rowHeight, height);
            if (columns > 0 && ++col >= columns)
            {
                col = 0;
                x = 0f;
                y -= rowHeight;
                rowHeight = 0f;
            }
        }
    }
}
