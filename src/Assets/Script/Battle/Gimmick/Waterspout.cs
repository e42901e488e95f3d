/*
 * Hazard gimmick that picks a regen point and shows a warning effect there. After
 * _data.warningTime seconds, it activates the spout, plays its sound and clears the warning. It
 * then checks whether the local player stands close enough to be hit, unregisters from
 * GimmickManager, and destroys itself three seconds later.
 */
using UnityEngine;
using System.Collections;
using Tables;

public class Waterspout : Gimmick {
	public GameObject warningEffect_;
	public AudioSource audioSource_;
	
	/// <summary>
	/// Spawns the prefab under this transform at the local origin, copying the prefab's rotation as
	/// local rotation and its local scale.
	/// </summary>
	private GameObject CreateObject(GameObject prefab)
	{
		GameObject add = Spawner.Spawn(prefab, Vector3.zero, Quaternion.identity);
		
		add.transform.parent = this.transform;
		add.transform.localPosition = Vector3.zero;
		add.transform.localRotation = prefab.transform.rotation;
		add.transform.localScale    = prefab.transform.localScale;
		
		return add;
	}
	
	public override void CreateGimmick()
	{
		_data.pos = GetGimmickRegenPoint();
		warningEffect_.transform.position = _data.pos;
		StartCoroutine("ReadyGimmick");
	}
	
	private IEnumerator ReadyGimmick()
	{
		yield return new WaitForSeconds(_data.warningTime);
		ExplodeWater();
	}
	
	private void ExplodeWater()
	{
		gimmickObj_.SetActive(true);
		AudioManager.PlaySFX(audioSource_);
		
		Vector3 pos = _data.pos;
		gimmickObj_.transform.position = pos;
		state = 1;
		
		warningEffect_.SetActive(false);
		NgObject.RemoveAllChildObject(warningEffect_, true);
		
		CheckHitAndStun();
		
		StartCoroutine("DestroyGimmick");
	}
	
	private IEnumerator DestroyGimmick()
	{
		// Unregisters before the three-second wait, so the manager no longer tracks this gimmick
		// while it lingers.
		GimmickManager.instance.DestroyGimmick(this);
		
		state = 3;
		yield return new WaitForSeconds(3.0f);
		
		Destroy(gameObject);
	}
	
	private void CheckHitAndStun()
	{
		// Only the local player AI is tested, and an invincible buff skips the hit entirely.
		AI ai = LevelManager.instance.GetMyPlayerAI();
		if(ai._buffManager.IsExistInvincible()){
			return;
		}
		
		// Squared distance under 2 means within about 1.41 units of the spout centre.
		if((ai.GetPosition() - _data.pos).sqrMagnitude < 2.0f){
			ai.HitWaterSpout(this);
		}
	}
}
