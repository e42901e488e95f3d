/*
 * Keeps a pool of instantiated GameObjects for each prefab so they can be reused instead of
 * created each time. The static methods look up each pool by the prefab's hash code. Create must
 * run first for a prefab, because Get returns null and Reset, Collect and Clear do nothing when
 * the prefab has no pool. Each pool tracks the objects it has handed out and the idle ones. Idle
 * objects are deactivated and parented under one shared "PrefabPool" GameObject, which is made on
 * the first Create. Get reuses the oldest idle object, or instantiates a new one when none is
 * idle, so a pool can grow past its starting size.
 */
using UnityEngine;
using System.Collections.Generic;

public static class PrefabPool
{
	#region PrefabCache class
	class PrefabCache
	{
		private GameObject prefab_;
		private List<GameObject> activatedPool_ = new List<GameObject>();
		private List<GameObject> deactivatedPool_ = new List<GameObject>();
		
		public PrefabCache(GameObject prefab, int poolSize)
		{
			prefab_ = prefab;
			
			for (int i = 0; i < poolSize; ++i)
			{
				// Pre-created instances go straight into the idle list, deactivated.
				ResetObject((GameObject)Object.Instantiate(prefab_));
			}
		}
		
		public int activeCount { get { return activatedPool_.Count; } }
		public int deactiveCount { get { return deactivatedPool_.Count; } }
		public int totalCount { get { return activeCount + deactiveCount; } }
		
		public void Reset()
		{
			int count = activatedPool_.Count;
			for (int i = 0; i < count; ++i)
			{
				// Returns every handed-out object to the idle list without destroying any of them.
				ResetObject(activatedPool_[i]);
			}
			activatedPool_.Clear();
		}
		
		public void Collect(GameObject obj)
		{
			activatedPool_.Remove(obj);
			ResetObject(obj);
		}
		
		private void ResetObject(GameObject obj)
		{
			obj.SetActive(false);
			// Needs prefabPoolObject, which Create sets before any PrefabCache is built.
			obj.transform.parent = prefabPoolObject.transform;
			deactivatedPool_.Add(obj);
		}
		
		public GameObject Get()
		{
			GameObject obj = null;
			if (deactivatedPool_.Count == 0)
			{
				// A new instance is not reparented or deactivated; it only becomes idle once it is
				// collected or reset.
				obj = (GameObject)Object.Instantiate(prefab_);
			}
			else
			{
				// Takes the oldest idle object first. The object stays inactive, so the caller
				// must call SetActive(true) itself.
				obj = deactivatedPool_[0];
				deactivatedPool_.RemoveAt(0);
			}
			
			activatedPool_.Add(obj);
			
			return obj;
		}
		
		public void Clear()
		{
			// Merges both lists so that every object, handed out or idle, gets destroyed. Unity
			// delays the actual destruction until the end of the frame.
			deactivatedPool_.AddRange(activatedPool_);
			int deativeCount = deactivatedPool_.Count;
			for (int i = 0 ; i < deativeCount ; ++i)
			{
				GameObject.Destroy(deactivatedPool_[i]);
			}
			deactivatedPool_.Clear();
			activatedPool_.Clear();
		}
	}
	#endregion
	
	/// <summary>
	/// Keyed by the prefab's hash code, not by the prefab reference itself.
	/// </summary>
	private static Dictionary<int, PrefabCache> cacheTable_ = new Dictionary<int, PrefabCache>();
	private static GameObject prefabPoolObject = null;
	
	/// <summary>
	/// prefab pool을 생성
	/// </summary>
	public static void Create(GameObject prefab, int poolSize)
	{
		if (prefabPoolObject == null)
		{
			prefabPoolObject = new GameObject("PrefabPool");
		}
		CreatePool(prefab, poolSize);
	}
	
	/// <summary>
	/// prefab pool의 object를 요청함(active)
	/// </summary>
	public static GameObject Get(GameObject prefab)
	{
		return GetObject(prefab);
	}

	/// <summary>
	/// 액티브된 object들을 모두 정리
	/// </summary>
	public static void Reset(GameObject prefab)
	{
		ResetCache(prefab);
	}
	
	/// <summary>
	/// prefab pool에 object를 회수함(비활성화)
	/// </summary>
	public static void Collect(GameObject prefab, GameObject collectedObj)
	{
		CollectObject(prefab, collectedObj);
	}
	
	/// <summary>
	/// prefab pool 제거
	/// </summary>
	public static void Clear(GameObject prefab)
	{
		ClearCache(prefab);
	}
	
	private static void CreatePool(GameObject prefab, int poolSize)
	{
		PrefabCache cache = GetCache(prefab);
		// A second Create for the same prefab keeps the existing pool and ignores the new
		// poolSize.
		if (cache != null)
		{
			return;
		}
		
		cache = new PrefabCache(prefab, poolSize);
		cacheTable_.Add(prefab.GetHashCode(), cache);
	}
	
	private static PrefabCache GetCache(GameObject prefab)
	{
		int hashCode = prefab.GetHashCode();
		if (cacheTable_.ContainsKey(hashCode))
		{	
			return cacheTable_[hashCode];
		}
		return null;
	}
	
	private static GameObject GetObject(GameObject prefab)
	{
		PrefabCache cache = GetCache(prefab);
		if (cache == null)
		{
			return null;
		}
		
		return cache.Get();
	}
	
	private static void ResetCache(GameObject prefab)
	{
		PrefabCache cache = GetCache(prefab);
		if (cache == null)
		{
			return;
		}
		
		cache.Reset();
	}
	
	private static void CollectObject(GameObject prefab, GameObject collectedObj)
	{
		PrefabCache cache = GetCache(prefab);
		if (cache == null)
		{
			return;
		}
		
		cache.Collect(collectedObj);
	}
	

	private static void ClearCache(GameObject prefab)
	{
		PrefabCache cache = GetCache(prefab);
		if (cache == null)
		{
			return;
		}
		
		cache.Clear();
		// Removing the entry lets a later Create build a fresh pool for this prefab.
		cacheTable_.Remove(prefab.GetHashCode());
	}
}
