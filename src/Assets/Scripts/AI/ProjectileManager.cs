/*
 * Moves projectiles from an attacker toward a target at a fixed speed each frame. On arrival the
 * hit goes to the attacker's AI, or, if the attacker is gone, straight to the target. Projectile
 * settings are looked up by skill animation name; with no settings or a non-positive speed the hit
 * lands at once. Visual objects are pooled per prefab: Spawn reuses an inactive instance, Despawn
 * deactivates it, and OnDestroy destroys the whole pool.
 */
using UnityEngine;
using System.Collections.Generic;

// 스킬 발사체 생성과 이동. 타겟에 닿으면 공격자의 타격 처리(SendHitMessage)로 넘긴다.
public class ProjectileManager : MonoBehaviour
{
	/// <summary>
	/// Searched in order by aniName, and the first matching entry wins if names repeat.
	/// </summary>
	public ProjectileData[] projectileList = new ProjectileData[0];

	private class Flying
	{
		public ProjectileData data;
		public HitData hitData;
		public GameObject owner;
		public GameObject target;
		public GameObject obj;
		/// <summary>
		/// Logical position of the projectile. It advances even when there is no visual object, and
		/// the hit effect appears here.
		/// </summary>
		public Vector3 position;
	}

	private List<Flying> flyingList_ = new List<Flying>();
	/// <summary>
	/// Pool keyed by prefab. An instance counts as free while it is inactive.
	/// </summary>
	private Dictionary<GameObject, List<GameObject>> cache_ = new Dictionary<GameObject, List<GameObject>>();

	public ProjectileData FindData(string aniName)
	{
		if (null == projectileList)
			return null;

		foreach (ProjectileData data in projectileList)
		{
			if (null != data && data.aniName == aniName)
				return data;
		}
		return null;
	}

	// 발사체 오브젝트를 미리 하나씩 만들어 둔다
	public void Cache()
	{
		if (null == projectileList)
			return;

		foreach (ProjectileData data in projectileList)
		{
			if (null == data || null == data.prefab)
				continue;

			List<GameObject> list = GetCacheList(data.prefab);
			// A prefab that already has an instance is not warmed again, so calling this
			// repeatedly adds nothing.
			if (list.Count > 0)
				continue;

			GameObject obj = Instantiate(data.prefab) as GameObject;
			obj.SetActive(false);
			list.Add(obj);
		}
	}

	public void Create(string aniName, HitData hitData, GameObject owner, GameObject target)
	{
		// A null hitData or null target drops the shot without any hit.
		if (null == hitData || null == target)
			return;

		// data may be null here; that case is resolved below as an immediate hit.
		ProjectileData data = FindData(aniName);
		Flying flying = new Flying();
		flying.data = data;
		flying.hitData = Copy(hitData);
		flying.owner = owner;
		flying.target = target;

		Vector3 start = (null != owner) ? owner.transform.position : transform.position;
		// The launch height is added to the owner's position, or to this manager's position when
		// there is no owner.
		start.y += (null != data) ? data.height : 0.0f;
		flying.position = start;

		// Example: with speed 0 or no matching entry, there is no travel and the hit lands in this
		// frame at the launch point.
		if (null == data || data.speed <= 0.0f)
		{
			// 발사체 정보가 없으면 바로 맞는다
			OnHit(flying);
			return;
		}

		// Without a prefab the projectile still travels and hits, but nothing is shown.
		if (null != data.prefab)
		{
			flying.obj = Spawn(data.prefab);
			flying.obj.transform.position = start;
			Vector3 dir = target.transform.position - start;
			dir.y = 0.0f;
			// Only the horizontal direction is used. A target straight above or below leaves the
			// pooled object's earlier rotation in place.
			if (dir.sqrMagnitude > 0.0f)
				flying.obj.transform.rotation = Quaternion.LookRotation(dir);
		}

		flyingList_.Add(flying);
	}

	void Update()
	{
		for (int i = 0; i < flyingList_.Count; )
		{
			Flying flying = flyingList_[i];

			// A missing or inactive target cancels the projectile without a hit.
			if (null == flying.target || !flying.target.activeInHierarchy)
			{
				Despawn(flying);
				flyingList_.RemoveAt(i);
				continue;
			}

			Vector3 dest = flying.target.transform.position;
			// data is not null here, because only entries with data and a positive speed reach the
			// list.
			dest.y += flying.data.height;

			Vector3 diff = dest - flying.position;
			float step = flying.data.speed * Time.deltaTime;
			// The projectile arrives when the remaining gap is within this frame's travel; squared
			// lengths avoid a square root. Example: speed 10 at 0.02 s per frame gives a step of
			// 0.2, so a gap of 0.15 lands now.
			if (diff.sqrMagnitude <= step * step)
			{
				flying.position = dest;
				// The entry is removed before OnHit and i is not advanced, so the next entry
				// shifts into slot i. Anything Create adds during OnHit goes to the end of the
				// list.
				flyingList_.RemoveAt(i);
				OnHit(flying);
				continue;
			}

			flying.position += diff.normalized * step;
			if (null != flying.obj)
			{
				flying.obj.transform.position = flying.position;
				// diff has non-zero length here, because a zero gap would already have passed the
				// arrival test.
				flying.obj.transform.rotation = Quaternion.LookRotation(diff);
			}
			++i;
		}
	}

	/// <summary>
	/// Projectiles still in flight are dropped without hits when this component is disabled.
	/// </summary>
	void OnDisable()
	{
		foreach (Flying flying in flyingList_)
		{
			Despawn(flying);
		}
		flyingList_.Clear();
	}

	/// <summary>
	/// Pooled instances are destroyed whether they are active or not.
	/// </summary>
	void OnDestroy()
	{
		foreach (List<GameObject> list in cache_.Values)
		{
			foreach (GameObject obj in list)
			{
				if (null != obj)
					Destroy(obj);
			}
		}
		cache_.Clear();
	}

	private void OnHit(Flying flying)
	{
		// The visual object is deactivated before damage is resolved. A hit effect, if any,
		// destroys itself after 3 seconds.
		Despawn(flying);

		if (null != flying.data && null != flying.data.hitPrefab)
		{
			GameObject hitEffect = Instantiate(flying.data.hitPrefab, flying.position, Quaternion.identity) as GameObject;
			Destroy(hitEffect, 3.0f);
		}

		AI ownerAI = flying.hitData.ai;
		// Falls back to an AI found under the owner when the hit data carries none.
		if (null == ownerAI && null != flying.owner)
			ownerAI = flying.owner.GetComponentInChildren<AI>();

		// An inactive attacker is treated the same as a missing one.
		if (null != ownerAI && ownerAI.gameObject.activeInHierarchy)
		{
			ownerAI.SendHitMessage(flying.hitData, flying.target);
		}
		else
		{
			// 공격자가 없어졌으면 타겟만 맞춘다
			AI targetAI = flying.target.GetComponentInChildren<AI>();
			// A dead target is not hit again. The owner passed on here may be null.
			if (null != targetAI && !targetAI.IsDead())
				targetAI.GotoHitState(flying.owner, flying.hitData);
		}
	}

	private List<GameObject> GetCacheList(GameObject prefab)
	{
		List<GameObject> list;
		if (!cache_.TryGetValue(prefab, out list))
		{
			list = new List<GameObject>();
			cache_.Add(prefab, list);
		}
		return list;
	}

	private GameObject Spawn(GameObject prefab)
	{
		List<GameObject> list = GetCacheList(prefab);
		foreach (GameObject cached in list)
		{
			// Destroyed pool entries are skipped but stay in the list.
			if (null != cached && !cached.activeSelf)
			{
				cached.SetActive(true);
				return cached;
			}
		}

		// The pool grows by one when every instance is in use.
		GameObject obj = Instantiate(prefab) as GameObject;
		list.Add(obj);
		return obj;
	}

	private static void Despawn(Flying flying)
	{
		if (null != flying.obj)
		{
			flying.obj.SetActive(false);
			flying.obj = null;
		}
	}

	// 발사 후 스킬 데이터의 HitData 가 바뀌어도 영향이 없도록 복사
	private static HitData Copy(HitData src)
	{
		HitData hit = new HitData();
		hit.hitType = src.hitType;
		hit.force = src.force;
		hit.ai = src.ai;
		// Reference fields such as ai, buffData, buffData2 and projData still point to the same
		// objects as the source. Only the value fields become independent.
		hit.buffData = src.buffData;
		hit.buffData2 = src.buffData2;
		hit.damageMul = src.damageMul;
		hit.isCritical = src.isCritical;
		hit.skillIndex = src.skillIndex;
		hit.multiTargetType = src.multiTargetType;
		hit.multiTargetRange = src.multiTargetRange;
		hit.projectile = src.projectile;
		hit.projData = src.projData;
		hit.hitSound = src.hitSound;
		hit.hitInterval = src.hitInterval;
		return hit;
	}
}
