/*
 * Instantiates a prefab at a pose and forces the copy active; a null prefab gives null.
 */
using UnityEngine;

// 프리팹 생성 (기믹, 이펙트 오브젝트)
public class Spawner
{
	public static GameObject Spawn(GameObject prefab, Vector3 position, Quaternion rotation)
	{
		if (null == prefab)
			return null;

		GameObject obj = Object.Instantiate(prefab, position, rotation) as GameObject;
		if (!obj.activeSelf)
			obj.SetActive(true);
		return obj;
	}
}
