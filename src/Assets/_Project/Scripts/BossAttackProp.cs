/*
 * Holds the owner state name, target and hit callback that PropAttackProcess gives each spawned
 * prop. The properties are write-only, so subclasses read the protected fields to report a hit.
 */
using UnityEngine;

public class BossAttackProp : MonoBehaviour
{
    protected string                _ownerAniName;
    protected GameObject            _target;
    protected CallbackOnHitByProp   _onHitCallback;

    public string OwnerAnimationName
    {
        set { _ownerAniName = value; }
    }

    public GameObject Target
    {
        set { _target = value; }
    }

    public CallbackOnHitByProp OnHitCallback
    {
        set { _onHitCallback = value; }
    }
}
