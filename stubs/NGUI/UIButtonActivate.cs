// Stand-in for NGUI 2's UIButtonActivate (NGUI stand-in): a click sets the target object's active state.
using UnityEngine;

public class UIButtonActivate : MonoBehaviour
{
    public GameObject target;
    public bool state = true;

    void OnClick() { if (target != null) NGUITools.SetActive(target, state); }
}
