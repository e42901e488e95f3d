// Stand-in for NGUI 2's UIGrid as this game extended it (NGUI stand-in): an ordered item list over the children, laid out in cells, with add/remove/scroll helpers.
using System.Collections.Generic;
using UnityEngine;

public class UIGrid : MonoBehaviour
{
    public enum Arrangement { Horizontal, Vertical }

    public Arrangement arrangement = Arrangement.Horizontal;
    // Items per line across the scroll direction (0: one line).
    public int maxPerLine;
    public float cellWidth = 200f;
    public float cellHeight = 200f;
    public bool repositionNow;
    public bool sorted;
    public bool hideInactive = true;
    // Items come from a pool, inactive: the grid activates them when it lays them out, and clearing hands them back
    // (deactivated) instead of destroying them.
    public bool usePrefabPool;
    // Index order reversed (used by the game's virtual grid).
    public bool reverseY;

    // First and last+1 index of the items shown (used by the game's virtual grid).
    protected int firstIndex_;
    protected int lastIndex_;

    private readonly List<Transform> mItems = new List<Transform>();
    // Pooled items handed back by Clear that are still children until their pool takes them (a move, to the pool and back, ends that).
    private readonly HashSet<Transform> mReleased = new HashSet<Transform>();
    private bool mStarted;

    // The items in order: those already known keep their place, new children follow in child order (by name when sorted).
    List<Transform> Items()
    {
        Transform t = transform;
        mItems.RemoveAll(x => x == null || x.parent != t);
        mReleased.RemoveWhere(x => x == null || x.parent != t || x.hasChanged);
        List<Transform> added = new List<Transform>();
        for (int i = 0; i < t.childCount; ++i)
        {
            Transform c = t.GetChild(i);
            if (!mItems.Contains(c) && !mReleased.Contains(c)) added.Add(c);
        }
        mItems.AddRange(added);
        if (sorted) mItems.Sort((a, b) => string.CompareOrdinal(a.name, b.name));
        return mItems;
    }

    List<Transform> ShownItems()
    {
        List<Transform> all = Items();
        if (!hideInactive || usePrefabPool) return new List<Transform>(all);
        return all.FindAll(x => x.gameObject.activeSelf);
    }

    protected virtual void Update()
    {
        if (!mStarted)
        {
            mStarted = true;
            Reposition();
        }
        if (repositionNow)
        {
            repositionNow = false;
            Reposition();
        }
    }

    // The local position of the cell at index i: lines advance along the arrangement, maxPerLine cells across
    // (the layout that the game's UICustomGrid.GetSlotLocalPosition also uses).
    Vector3 CellPosition(int i, float z)
    {
        int column = 0;
        if (maxPerLine > 0)
        {
            column = i % maxPerLine;
            i /= maxPerLine;
        }
        return arrangement == Arrangement.Horizontal
            ? new Vector3(cellWidth * i, -cellHeight * column, z)
            : new Vector3(cellWidth * column, -cellHeight * i, z);
    }

    // Puts every shown item in its cell, then lets the draggable panel re-measure.
    public virtual void Reposition()
    {
        mStarted = true;
        List<Transform> items = ShownItems();
        for (int i = 0; i < items.Count; ++i)
        {
            Transform t = items[i];
            if (usePrefabPool && !t.gameObject.activeSelf) t.gameObject.SetActive(true);
            t.localPosition = CellPosition(i, t.localPosition.z);
            // A pooled item draws itself when it comes into view ("OnVisible"); with no clipping here, every item is in view.
            if (usePrefabPool) t.gameObject.SendMessage("OnVisible", true, SendMessageOptions.DontRequireReceiver);
        }
        UIDraggablePanel drag = NGUITools.FindInParents<UIDraggablePanel>(gameObject);
        if (drag != null) drag.UpdateScrollbars(true);
    }

    public virtual int GetItemCount() { return ShownItems().Count; }

    public virtual GameObject GetItem(int idx)
    {
        List<Transform> items = ShownItems();
        return (idx >= 0 && idx < items.Count) ? items[idx].gameObject : null;
    }

    // A new item from the prefab, last.
    public GameObject Add(GameObject prefab)
    {
        GameObject go = NGUITools.AddChild(gameObject, prefab);
        Items();
        repositionNow = true;
        return go;
    }

    // A new item from the prefab, first.
    public GameObject AddFront(GameObject prefab)
    {
        GameObject go = NGUITools.AddChild(gameObject, prefab);
        List<Transform> items = Items();
        items.Remove(go.transform);
        items.Insert(0, go.transform);
        repositionNow = true;
        return go;
    }

    // Moves the item at idx to the front and returns it.
    public GameObject MoveToFront(int idx)
    {
        List<Transform> shown = ShownItems();
        if (idx < 0 || idx >= shown.Count) return null;
        Transform t = shown[idx];
        List<Transform> items = Items();
        items.Remove(t);
        items.Insert(0, t);
        repositionNow = true;
        return t.gameObject;
    }

    // Takes the item out of the list (and destroys it when asked).
    public void DeleteItem(GameObject item, bool destroy)
    {
        if (item == null) return;
        mItems.Remove(item.transform);
        if (destroy) NGUITools.Destroy(item);
        repositionNow = true;
    }

    // Removes every item: destroyed, or handed back to their pool (deactivated) when usePrefabPool.
    public virtual void Clear() { RemoveAll(false); }

    // As Clear, destroying at once.
    public void ClearImmediate()
    {
        RemoveAll(true);
        Clear();
    }

    void RemoveAll(bool immediate)
    {
        List<Transform> items = new List<Transform>(Items());
        mItems.Clear();
        foreach (Transform t in items)
        {
            if (t == null) continue;
            if (usePrefabPool)
            {
                t.gameObject.SetActive(false);
                t.hasChanged = false;
                mReleased.Add(t);
            }
            else
            {
                t.parent = null;
                if (immediate) Object.DestroyImmediate(t.gameObject); else Object.Destroy(t.gameObject);
            }
        }
        firstIndex_ = lastIndex_ = 0;
        repositionNow = true;
    }

    // Shows the items that are in view (all of them, here; the game's virtual grid overrides it).
    protected virtual void UpdateVisibility() { }

    public void UpdateScroll() { UpdateVisibility(); }

    public void ResetScroll()
    {
        firstIndex_ = lastIndex_ = 0;
        UpdateScroll();
    }

    // Scrolls the draggable panel back to its start.
    public void ResetScrollPosition()
    {
        UIDraggablePanel drag = NGUITools.FindInParents<UIDraggablePanel>(gameObject);
        if (drag != null) drag.ResetPosition();
        ResetScroll();
    }

    // Scrolls the draggable panel to the relative place (0: start, 1: end) along its drag axis.
    public void ScrollTo(float delta)
    {
        UIDraggablePanel drag = NGUITools.FindInParents<UIDraggablePanel>(gameObject);
        if (drag != null)
        {
            delta = Mathf.Clamp01(delta);
            drag.SetDragAmount(drag.scale.x != 0f ? delta : 0f, drag.scale.y != 0f ? delta : 0f, false);
        }
        UpdateScroll();
    }
}
