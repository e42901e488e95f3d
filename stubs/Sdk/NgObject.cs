// Stand-in for FXMaker's NgObject helper (object utilities used by effects).
using System.Collections.Generic;
using UnityEngine;

public static class NgObject
{
    // Destroys every child of parent (right away when immediate, else at the end of the frame, as Unity does).
    public static void RemoveAllChildObject(GameObject parent, bool immediate)
    {
        if (parent == null) return;
        List<GameObject> children = new List<GameObject>();
        for (int i = 0; i < parent.transform.childCount; i++) children.Add(parent.transform.GetChild(i).gameObject);
        foreach (GameObject child in children)
        {
            if (immediate) Object.DestroyImmediate(child);
            else Object.Destroy(child);
        }
    }
}
