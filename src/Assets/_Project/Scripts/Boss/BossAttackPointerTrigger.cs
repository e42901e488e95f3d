/*
 * A target is inside an attack point when the distance between their centers is less than _radius
 * plus the target's NavMeshAgent radius; targets without an agent are never inside.
 */
using UnityEngine;

public class BossAttackPointerTrigger : MonoBehaviour
{
    public float _radius;

    public bool IsInRadius(int idx, GameObject target)
    {
        NavMeshAgent agent = target.GetComponentInChildren<NavMeshAgent>();
        if (agent == null)
        {
            return false;
        }

        float dist = Vector3.Distance(this.transform.position, target.transform.position);
        // For example, with _radius 2 and an agent radius of 0.5, a distance of 2.4 hits and 2.5
        // does not.
        if (dist < _radius + agent.radius)
        {
            return true;
        }

        return false;
    }
}
