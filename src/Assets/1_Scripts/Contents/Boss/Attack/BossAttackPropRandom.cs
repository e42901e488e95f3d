/*
 * Spawns one copy of each prefab at a random point within _radius of the target, or of this object
 * when there is no target. Each copy gets the owner animation name, target and hit callback. The
 * spawner then removes itself after half a second.
 */
using UnityEngine;
using System.Collections;

public class BossAttackPropRandom : BossAttackProp 
{	
	public Object[]	_propPrefab;
	public float	_radius;

	void Start() 
	{
		foreach (Object prefab in _propPrefab)
		{
			Vector3 centerPos = (_target == null) ? transform.position : _target.transform.position;
			Vector3 propPos	  = RandomPositonBy(centerPos, _radius);

			NavMeshHit hit;
			// The search reaches up to _radius from the random point and only uses the "Default"
			// area. When nothing is found, the unsnapped point is kept.
			if (NavMesh.SamplePosition(propPos, out hit, _radius, 1 << NavMesh.GetNavMeshLayerFromName("Default")))
			{	// 네비게이션 메쉬 위로 보정
				propPos = hit.position;
			}

			GameObject obj 						 = Instantiate(prefab, propPos, Quaternion.identity) as GameObject;
			BossAttackPropSingle boss_prop_single = obj.GetComponent<BossAttackPropSingle>();

			if (boss_prop_single != null) 
			{
				boss_prop_single.OwnerAnimationName = _ownerAniName;
				boss_prop_single.Target				= _target;
				boss_prop_single.OnHitCallback		= _onHitCallback;
			}
			else 
			{
				Debug.LogWarning(">>>>> BossAttackPropRandom : Not exist component BossAttackPropSingle");
			}
		}

		StartCoroutine(DestroyBySelf());
	}

	private Vector3 RandomPositonBy(Vector3 centerPos, float radius) 
	{
		// Maps the disc onto the XZ plane, so height stays at the centre's. For example, (0.5,
		// -0.2) with radius 4 gives an offset of (2, 0, -0.8).
		Vector2 insidev		= Random.insideUnitCircle;
		Vector3 insideXZv3	= new Vector3(insidev.x, 0.0f, insidev.y);

		return centerPos + insideXZv3 * radius;
	}

	private IEnumerator DestroyBySelf() 
	{
		yield return new WaitForSeconds(0.5f);
		Destroy(this.gameObject);
	}
}
