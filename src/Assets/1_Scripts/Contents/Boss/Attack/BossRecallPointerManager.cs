/*
 * Publishes the most recently awakened manager statically. It returns the recall point at an
 * index, or null when the array is unset or, with a warning, when the index is out of range.
 */
using UnityEngine;

public class BossRecallPointerManager : MonoBehaviour {
    public static BossRecallPointerManager  instance;
    public GameObject[]     recallPointers;

    void Awake()             { instance = this; }
    void OnDestroy()         { instance = null; }
    
    public GameObject GetRecallPointObject(int pointIdx)
    {
        if(recallPointers == null) return null;
        if(pointIdx < 0 || recallPointers.Length <= pointIdx) 
        {
            Debug.LogWarning(">>>>> Invalidate point index. :" + pointIdx);
            return null;
        }
        return recallPointers[pointIdx];
    }
}
