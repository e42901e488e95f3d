// Stand-in for FXMaker's NcCurveAnimation effect component (the game only looks for it on a prefab).
using UnityEngine;

public class NcCurveAnimation : MonoBehaviour
{
}
