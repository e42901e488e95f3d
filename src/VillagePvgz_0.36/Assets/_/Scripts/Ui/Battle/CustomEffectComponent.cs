/*
 * Spawns one copy of prefab as a child of this object, either at once or after delay seconds
 * through Invoke, and destroys it on Stop, on each replay and on destroy, so only one spawned copy
 * is tracked at a time.
 */
using UnityEngine;

// 이펙트 프리팹을 자식으로 생성해서 재생/정지 (FXMaker 이펙트용)
public class CustomEffectComponent : MonoBehaviour
{
	public GameObject prefab;
	public float delay;			// Play 후 실제로 이펙트가 나오기까지의 시간

	private GameObject instance_;

	public void Play()
	{
		// Drops any pending delayed spawn, so repeated Play calls restart the delay.
		CancelInvoke("PlayInstance");
		if (delay > 0.0f && gameObject.activeInHierarchy)
			Invoke("PlayInstance", delay);
		else
			PlayInstance();
	}

	public void Stop()
	{
		CancelInvoke("PlayInstance");
		DestroyInstance();
	}

	void OnDestroy()
	{
		DestroyInstance();
	}

	private void PlayInstance()
	{
		// Replaying replaces the previous copy instead of stacking copies.
		DestroyInstance();

		if (null == prefab)
			return;

		instance_ = Instantiate(prefab) as GameObject;
		Transform trans = instance_.transform;
		trans.parent = transform;
		trans.localPosition = Vector3.zero;
		trans.localRotation = Quaternion.identity;
		trans.localScale = Vector3.one;
		instance_.SetActive(true);

		foreach (ParticleSystem particle in instance_.GetComponentsInChildren<ParticleSystem>())
		{
			particle.Play();
		}
		foreach (Animation animation in instance_.GetComponentsInChildren<Animation>())
		{
			animation.Play();
		}
	}

	private void DestroyInstance()
	{
		if (null != instance_)
		{
			Destroy(instance_);
			instance_ = null;
		}
	}
}
