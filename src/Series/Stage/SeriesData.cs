/*
 * Holds a Transform together with its initial scale value.
 */
using UnityEngine;

public struct ZoomData
{
    public Transform ts;
    public float initScale;
}
