/*
 * Component whose Awake is empty, so it has no behavior.
 */
using UnityEngine;

public class UISizeChange : MonoBehaviour
{
    void Awake()
    {
    }
}
